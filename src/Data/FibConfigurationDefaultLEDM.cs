/*
 * Builds the default LEDM configuration for Fibonacci. The constructor sets the core version and a
 * UTC timestamp, then adds a single data sender and the next-sending limits. Each value goes
 * through the setters of DataSenderConf and NextSendingConf, so the URL and range checks in
 * NFiboValidator run here in the same way as they do for loaded configuration. Fields not assigned
 * here keep whatever the base FibConfiguration gives them.
 */
namespace Com.Hp.Evraria.Briberix.Pu.Nfib.Data
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using log4net;
    using Com.Hp.Evraria.Briberix.Pu.Nfib.Utils;
        
    /// <summary>
    /// Default Fibonacci configuration for sending LEDM information.
    /// </summary>
    public class FibConfigurationDefaultLEDM : FibConfiguration
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FibConfigurationDefaultLEDM"/> class.
        /// </summary>
        public FibConfigurationDefaultLEDM()
        {
            FibCoreVersion = "1.2";
            // The "u" format gives a sortable "yyyy-MM-dd HH:mm:ssZ" string, so the value is
            // taken in UTC.
            ServerTimestamp = DateTime.UtcNow.ToString("u", CultureInfo.InvariantCulture);

            // The list holds exactly one sender entry. Its PII hash list and both PPU lists are
            // set to empty lists, not left null.
            DataSenders = new List<DataSenderConf>()
                {
                    new DataSenderConf()
                    {
                        // The HttpSources setter keeps only URLs on localhost and cuts off the
                        // scheme and host by taking the text from the first slash after index 8.
                        // For example, the first source is stored as
                        // "/DevMgmt/ConsumableConfigDyn.xml". The destination must match the
                        // destination domain pattern unless debug mode is on, or it is dropped
                        // with a warning. The hash and remove XPath lists are copied without any
                        // checks.
                        Description = "weekly or 18 jobs printer LEDM to Fibonacci",
                        HttpSources = new List<string>()
                        {
                            "http://localhost/DevMgmt/ConsumableConfigDyn.xml",
                            "http://localhost/DevMgmt/ProductConfigDyn.xml",
                            "http://localhost/DevMgmt/ProductUsageDyn.xml",
                            "http://localhost/DevMgmt/ProductLogsDyn.xml"
                        },

                        HttpDestinations = new List<string>()
                        {
                            "https://upload.vendor.example/ledm/upl.ashx"
                        },

                        AnonymousModeHashElements = new List<string>()
                        {
                            "/ccdyn:ConsumableConfigDyn//dd:SerialNumber",
                            "/ccdyn:ConsumableConfigDyn//dd2:ConsumableID",
                            "/ccdyn:ConsumableConfigDyn//ccdyn:ConsumableUniqueID",
                            "/prdcfgdyn2:ProductConfigDyn//dd:SerialNumber",
                            "/pudyn:ProductUsageDyn//dd:SupplySerialNumber"
                        },

                        AnonymousModeRemoveElements = new List<string>()
                        {
                            "/prdcfgdyn2:ProductConfigDyn//dd:UUID",
                            "/prdcfgdyn2:ProductConfigDyn//dd:FirmwareDownloadID",
                            "/prdcfgdyn2:ProductConfigDyn//dd:AssetNumber",
                            "/prdcfgdyn2:ProductConfigDyn//dd:FriendlyName",
                            "/prdcfgdyn2:ProductConfigDyn//dd:ResourceURI",
                            "/prdcfgdyn2:ProductConfigDyn//prdcfgdyn:DeviceInformation",
                            "/prdcfgdyn2:ProductConfigDyn//dd:EmailAddress",
                            "/prdcfgdyn2:ProductConfigDyn//dd:CompanyName",
                            "/prdcfgdyn2:ProductConfigDyn//dd:CompanyContact"
                        },

                        PIIModeHashElements = new List<string>(),
                        PIIModeRemoveElements = new List<string>()
                        {
                            "/prdcfgdyn2:ProductConfigDyn//dd:UUID",
                            "/prdcfgdyn2:ProductConfigDyn//dd:CompanyName",
                            "/prdcfgdyn2:ProductConfigDyn//dd:CompanyContact"
                        },

                        PPUModeHashElements = new List<string>(),
                        PPUModeRemoveElements = new List<string>()
                    }
                };
        
            // Each setter clamps its value through ValidateNextSending. 168 hours lies inside the
            // range 1 to 730, and 60 minutes lies inside 15 to 60, so both are kept as given. The
            // null job and event limits skip both clamp branches and stay null.
            NextSending = new NextSendingConf()
            {
                MaxHours = 168,
                MaxJobs = null,
                MaxEvents = null,
                MinMinutes = 60,
            };
        }
    }
}
