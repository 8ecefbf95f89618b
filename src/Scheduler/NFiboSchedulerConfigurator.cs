/*
 * Supplies the scheduler module's built-in default settings to the NFiboConfigurator base class.
 * The constructor sets the module and builds five string dictionaries for the instance. The
 * overridden hooks read or overwrite flat defaults by key. They also return one of four nested
 * dictionaries, chosen by an item name together with its matching collection name.
 */
using System.Collections.Generic;

using Com.Hp.Evraria.Briberix.Pu.Nfib.Configurator;

namespace Com.Hp.Evraria.Briberix.Pu.Nfib.Scheduler
{
    // Scheduler configurator. Read the default configurtion
    public class NFiboSchedulerConfigurator : NFiboConfigurator
    {
        #region Fields

        private Dictionary<string, string> defaultConfig;
        private Dictionary<string, string> defaultLapsesConfig;
        private Dictionary<string, string> defaultCaducitiesConfig;
        private Dictionary<string, string> defaultRetriesConfig;
        private Dictionary<string, string> defaultUrlConfig;
        #endregion

        #region Constructors
        public NFiboSchedulerConfigurator()
        {
            Module = FiboModule.Scheduler;
            // Each call builds fresh dictionaries, so changes made through SetDefaultConfigValue
            // stay local to this instance.
            defaultConfig = GetDefaultConfig();
            defaultLapsesConfig = GetDefaultLapsesConfig();
            defaultCaducitiesConfig = GetDefaultCaducitiesConfig();
            defaultRetriesConfig = GetDefaultRetriesConfig();
            defaultUrlConfig = GetDefaultServersConfig();
        }
        #endregion

        #region Abstract Classes Implementation
        protected override string GetDefaultConfigValue(string item)
        {
            // The indexer throws KeyNotFoundException for any key other than Looping, unless
            // SetDefaultConfigValue has added that key.
            return defaultConfig[item];
        }

        protected override void SetDefaultConfigValue(string item, string value)
        {
            // Adds the key if it is absent or replaces its value; only the flat defaults have a
            // setter here.
            defaultConfig[item] = value;
        }

        protected override Dictionary<string, string> GetDefaultConfigCollection(string item, string collection)
        {
            Dictionary<string, string> config = null;
            // Item and collection must pair up: Lapses with lapse returns the lapses defaults,
            // while Lapses with retry leaves config null.
            if (item == "Lapses")
            {
                if (collection == "lapse")
                {
                    config = defaultLapsesConfig;
                }
            }
            else if (item == "Caducities")
            {
                if (collection == "caducity")
                {
                    config = defaultCaducitiesConfig;
                }
            }
            else if (item == "Retries")
            {
                if (collection == "retry")
                {
                    config = defaultRetriesConfig;
                }
            }
            else if (item == "URLSequence")
            {
                if (collection == "url")
                {
                    config = defaultUrlConfig;
                }
            }

            // Unknown items and mismatched pairs both end here, and the message names both inputs.
            if (config == null)
            {
                string message = "item=" + item + " collection=" + collection;
                throw new System.Configuration.SettingsPropertyNotFoundException(message);
            }
            // The stored dictionary itself is returned, so a caller that edits it changes this
            // instance's defaults.
            return config;
        }
        #endregion

        #region Private Methods
        private static Dictionary<string, string> GetDefaultConfig()
        {
            return new Dictionary<string, string> { { "Looping", "60000" } };
        }

        /// <summary>
        /// Lapses, caducities and retries each hold a Main and an Error entry, stored as strings
        /// like every other default.
        /// </summary>
        private static Dictionary<string, string> GetDefaultLapsesConfig()
        {
            return new Dictionary<string, string> { { "Main", "10080" }, { "Error", "60" } };
        }

        private static Dictionary<string, string> GetDefaultCaducitiesConfig()
        {
            return new Dictionary<string, string> { { "Main", "0" }, { "Error", "1" } };
        }

        private static Dictionary<string, string> GetDefaultRetriesConfig()
        {
            return new Dictionary<string, string> { { "Main", "-1" }, { "Error", "24" } };
        }

        private static Dictionary<string, string> GetDefaultServersConfig()
        {
            return new Dictionary<string, string> { { "1", "https://upload.example/ledm/upl.ashx" }, { "2", "https://post.example/post-embed/ewspost" } };
        }
        #endregion
    }
}
