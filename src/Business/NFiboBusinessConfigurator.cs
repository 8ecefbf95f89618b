namespace Com.Hp.Evraria.Briberix.Pu.Nfib.Business
{
    using System.Collections.Generic;
    using System.Configuration;
    using Com.Hp.Evraria.Briberix.Pu.Nfib.Configurator;

    /// <summary>
    /// Class used to manage the configuration file of Nfibonacci Business part.
    /// </summary>
    public class NFiboBusinessConfigurator : NFiboConfigurator
    {
        /// <summary>
        /// Store the default configuration.
        /// </summary>
        private Dictionary<string, string> defaultBusinessConfig;

        /// <summary>
        /// Initializes a new instance of the <see cref="NFiboBusinessConfigurator"/> class.
        /// </summary>
        public NFiboBusinessConfigurator()
        {
            // The base class is told which module it serves before the defaults are built, so the
            // module is set even if building them throws.
            this.Module = FiboModule.Business;
            this.defaultBusinessConfig = GetDefaultBusinessConfig();
        }

        /// <summary>
        /// Gets the value of the given item (different from collections) from the default configuration.
        /// </summary>
        /// <param name="item">The given item</param>
        /// <returns>The value of the item</returns>
        protected override string GetDefaultConfigValue(string item)
        {
            // An item not in the three business keys throws KeyNotFoundException; only
            // business_size, business_type and business_region exist by default.
            return this.defaultBusinessConfig[item];
        }

        /// <summary>
        /// Set the value in the default configuration of the given item.
        /// </summary>
        /// <param name="item">The name of the item</param>
        /// <param name="value">Value of the item</param>
        protected override void SetDefaultConfigValue(string item, string value)
        {
            // The indexer adds a missing key rather than throwing, so this can grow the default
            // set beyond the three business keys.
            this.defaultBusinessConfig[item] = value;
        }

        /// <summary>
        /// Gets the collection of values from the default configuration.
        /// </summary>
        /// <param name="item">The name of the item</param>
        /// <param name="collection">The name of the subcollection</param>
        /// <returns>The collection of values</returns>
        protected override Dictionary<string, string> GetDefaultConfigCollection(string item, string collection)
        {
            // The business part has no default collections, so every request for one fails and
            // carries the item and collection names for the log.
            string errorMsg = "item=" + item + " collection=" + collection;
            throw new SettingsPropertyNotFoundException(errorMsg);
        }

        /// <summary>
        /// Get the default configuration.
        /// </summary>
        /// <returns>The default configuration</returns>
        private static Dictionary<string, string> GetDefaultBusinessConfig()
        {
            // All three business values default to "none", matching the defaults in
            // NFiboConfiguratorInfoItemBusiness.
            var res = new Dictionary<string, string>();
            res.Add("business_size", "none");
            res.Add("business_type", "none");
            res.Add("business_region", "none");
            return res;
        }
    }
}
