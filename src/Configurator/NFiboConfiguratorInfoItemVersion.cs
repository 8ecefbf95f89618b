namespace Com.Hp.Evraria.Briberix.Pu.Nfib.Configurator
{
    using System;
    using System.Globalization;
    using System.Xml.Serialization;
    using Com.Hp.Evraria.Briberix.Pu.Nfib.Logger;
    using log4net;

    /// <summary>
    /// A class to manage the configurator version.
    /// </summary>
    public class NFiboConfiguratorInfoItemVersion
    {
        /// <summary>
        /// Store the instance of the log manager.
        /// </summary>
        private static ILog logger = NFiboLogger.Log4NetLogger;
        
        /// <summary>
        /// Store the string with the version.
        /// </summary>
        private string valueVersion = "2.1.0.0";

        /// <summary>
        /// Store the chars to split the version in 4 numbers.
        /// </summary>
        private char[] delimiterChars = { '.' };

        /// <summary>
        /// Initializes a new instance of the <see cref="NFiboConfiguratorInfoItemVersion" /> class.
        /// </summary>
        public NFiboConfiguratorInfoItemVersion()
        {
        }

        /// <summary>
        /// Gets or sets the version of the configuration file.
        /// </summary>
        [XmlAttribute("value")]
        public string ValueVersion
        {
            get
            {
                return this.valueVersion;
            }

            set
            {
                this.valueVersion = value;
            }
        } 

        /// <summary>
        /// Gets the major version converted in an integer
        /// </summary>
        public int MajorVersion
        {
            get
            {
                // Yields 0 when the first part is not a number, so a bad version compares as older
                // than the default.
                int major = 0;
                string[] values = ValueVersion.Split(delimiterChars);
                try
                {
                    // Convert.ToInt32 returns 0 for null; an overflow throws OverflowException,
                    // which is not caught here.
                    major = Convert.ToInt32(values[0], CultureInfo.InvariantCulture);
                }
                catch (FormatException)
                {
                    logger.Info("Error convert string current version to int major version: '" + values[0] + "'");
                }

                return major;
            }
        }

        /// <summary>
        /// Gets the minor version converted in an integer
        /// </summary>
        public int MinorVersion
        {
            get
            {
                // Yields 0 when the second part is missing or not a number.
                int minor = 0;
                string[] values = ValueVersion.Split(delimiterChars);
                try
                {
                    // A version with no dot, such as "2", has no second part and yields 0.
                    minor = values.Length > 1 ? Convert.ToInt32(values[1], CultureInfo.InvariantCulture) : 0;
                }
                catch (FormatException)
                {
                    logger.Info("Error convert string current version to int minor version: '" + values[1] + "'");
                }

                return minor;
            }
        }        
    }
}
