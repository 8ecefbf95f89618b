namespace Com.Hp.Evraria.Briberix.Pu.Nfib.Configurator
{
    using System.Collections.Generic;

    /// <summary>
    /// A class to manage the configuration information in File.
    /// </summary>
    public class NFiboConfiguratorInfoItemFile : NFiboConfigurator
    {
        /// <summary>
        /// Store the default configuration.
        /// </summary>
        private Dictionary<string, string> defaultConfig;

        /// <summary>
        /// Initializes a new instance of the <see cref="NFiboConfiguratorInfoItemFile"/> class.
        /// </summary>
        public NFiboConfiguratorInfoItemFile()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NFiboConfiguratorInfoItemFile" /> class.
        /// </summary>
        /// <param name="productNumber">The product number</param>
        /// <param name="serialNumber">The serial number</param>
        /// <param name="firmwareVersion">The firmware version</param>
        public NFiboConfiguratorInfoItemFile(string productNumber, string serialNumber, string firmwareVersion)
        {
            // Only this constructor fills the device identity and the default table; after the
            // parameterless one, defaultConfig stays null and every default lookup throws.
            ProductNumber = productNumber;
            SerialNumber = serialNumber;
            FWVersion = firmwareVersion;
            defaultConfig = GetDefaultConfig();
        }

        /// <summary>
        /// Gets the value of the given item (different from collections) from the default configuration.
        /// </summary>
        /// <param name="item">The given item</param>
        /// <returns>The value of the item</returns>
        protected override string GetDefaultConfigValue(string item)
        {
            // Only "UnitTest_Looping" is present by default; any other item throws
            // KeyNotFoundException.
            return defaultConfig[item];
        }

        /// <summary>
        /// Set the value in the default configuration of the given item.
        /// </summary>
        /// <param name="item">The name of the item</param>
        /// <param name="value">Value of the item</param>
        protected override void SetDefaultConfigValue(string item, string value)
        {
            defaultConfig[item] = value;
        }

        /// <summary>
        /// Gets the collection of values from the default configuration.
        /// </summary>
        /// <param name="item">The name of the item</param>
        /// <param name="collection">The name of the subcollection</param>
        /// <returns>The collection of values</returns>
        protected override Dictionary<string, string> GetDefaultConfigCollection(string item, string collection)
        {
            // Whatever item or collection is asked for, the same one-entry dictionary is returned,
            // a fresh instance each call so callers may change it.
            Dictionary<string, string> res = new Dictionary<string, string>();
            res.Add("UnitTest_DefaultValue", "100");

            return res;
        }
        
        /// <summary>
        /// Gets the default configuration.
        /// </summary>
        /// <returns>The default configuration</returns>
        private static Dictionary<string, string> GetDefaultConfig()
        {
            var res = new Dictionary<string, string>();
            // The value is a string; callers that need a number parse it themselves.
            res.Add("UnitTest_Looping", "60000");
            return res;
        }
    }
}
