using System.Collections.Generic;
using System.Configuration;

using Com.Hp.Evraria.Briberix.Pu.Nfib.Configurator;

namespace Com.Hp.Evraria.Briberix.Pu.Nfib.Sender
{
    /// <summary>
    /// Class that manages the configuration
    /// Don't use directly, please use the NFiboSender class methods
    /// </summary>
    public class NFiboSenderConfigurator : NFiboConfigurator
    {
        /// <summary>
        /// Default configuration
        /// </summary>
        private Dictionary<string, string> defaultConfig;

        /// <summary>
        /// Default header configuration
        /// </summary>
        private Dictionary<string, string> defaultHeaderConfig;

        /// <summary>
        /// Initializes a new instance of the NFiboSenderConfigurator class.
        /// </summary>
        public NFiboSenderConfigurator()
        {
            // The module must be set before any LoadConfiguration call so that the base class
            // reads the sender section.
            this.Module = FiboModule.Sender;

            defaultConfig = GetDefaultConfig();
            defaultHeaderConfig = GetDefaultHeaderConfig();
        }

        /// <summary>
        /// Gets the value of one item from the default NFiboSender configuration.
        /// </summary>
        /// <param name="item">Item of configuration</param>
        /// <returns>Value as string</returns>
        protected override string GetDefaultConfigValue(string item)
        {
            // The indexer throws KeyNotFoundException for an item with no default.
            return defaultConfig[item];
        }

        /// <summary>
        /// Sets the value in the default Nfibonacci configuration.
        /// </summary>
        /// <param name="item">Item of configuration</param>
        /// <param name="value">Value to set</param>
        protected override void SetDefaultConfigValue(string item, string value)
        {
            defaultConfig[item] = value;
        }

        /// <summary>
        /// Gets the values of one node of the default configuration
        /// </summary>
        /// <param name="item">Name of the item "Header"</param>
        /// <param name="collection">Name of the collection "header"</param>
        /// <returns>Default collection of values</returns>
        protected override Dictionary<string, string> GetDefaultConfigCollection(string item, string collection)
        {
            Dictionary<string, string> value = null;
            // Only the Headers/header pair has a default; every other request throws
            // SettingsPropertyNotFoundException.
            if (item == "Headers" && collection == "header")
            {
                // The same dictionary instance is returned, so a caller that changes it changes
                // the defaults for this configurator.
                value = defaultHeaderConfig;
            }

            if (value == null)
            {
                string bodyMessage = "item=" + item + " collection=" + collection;
                throw new SettingsPropertyNotFoundException(bodyMessage);
            }

            return value;
        }

        /// <summary>
        /// It will be returned a default configuration to Fibonacci Sender
        /// </summary>
        /// <returns>The Sender Default Configuration</returns>
        private static Dictionary<string, string> GetDefaultConfig()
        {
            return new Dictionary<string, string>()
            {
                { "Active", "1" },
                { "ServersFile", "XMLCipServers.xml" },
                { "KeepAlive", "0" },
                { "Method", "POST" },
                { "UserAgent", "NFibonacci for PU/2.0" },
                { "ProtocolVersion", "10" },
                { "Accept", "*/*" },
                { "ContentType", "application/x-www-form-urlencoded" }
            };
        }

        /// <summary>
        /// It will be returned a default Header configuration to Fibonacci Sender
        /// </summary>
        /// <returns>The Sender Default Header Configuration</returns>
        private static Dictionary<string, string> GetDefaultHeaderConfig()
        {
            return new Dictionary<string, string>()
            {
                { "OS_type", "windows" },
                { "Cache-Control", "no-cache" },
                { "Accept-Language", "en-us" },
                { "Accept-Encoding", "gzip,deflate" },
                { "Accept-Charset", "ISO-8859-1,utf-8;q=0.66,*;q=0.66" }
            };
        }
    }
}
