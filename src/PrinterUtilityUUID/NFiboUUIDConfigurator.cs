/*
 * Gives the UUID module its default settings: a per-instance dictionary with the single key
 * PrinterUtilityUUID. The base configurator's override hooks read and write this dictionary.
 */
namespace Com.Hp.Evraria.Briberix.Pu.Nfib.PrinterUtilityUUID
{
    using System.Collections.Generic;
    using System.Configuration;
    using Com.Hp.Evraria.Briberix.Pu.Nfib.Configurator;
    using Com.Hp.Evraria.Briberix.Pu.Nfib.Data;

    public class NFiboUUIDConfigurator : NFiboConfigurator
    {
        private Dictionary<string, string> defaultPrinterUtilityUUIDConfig;

        public NFiboUUIDConfigurator()
        {
            this.Module = FiboModule.UUID;
            this.defaultPrinterUtilityUUIDConfig = NFiboUUIDConfigurator.GetDefaultPrinterUtilityUUIDConfig();
        }
        protected override string GetDefaultConfigValue(string item)
        {
            // Looking up any key other than PrinterUtilityUUID throws KeyNotFoundException.
            return this.defaultPrinterUtilityUUIDConfig[item];
        }

        protected override void SetDefaultConfigValue(string item, string value)
        {
            // Uses the indexer, so an unknown item is added to the dictionary instead of being
            // rejected.
            this.defaultPrinterUtilityUUIDConfig[item] = value;
        }

        protected override Dictionary<string, string> GetDefaultConfigCollection(string item, string collection)
        {
            string message = "item=" + item + " collection=" + collection;
            // This module has no default collections, so every collection request throws. The item
            // and collection names are put in the message.
            throw new SettingsPropertyNotFoundException(message);
        }

        private static Dictionary<string, string> GetDefaultPrinterUtilityUUIDConfig()
        {
            return new Dictionary<string, string>()
            {
                {"PrinterUtilityUUID", string.Empty }
            };
        }
    }
}
