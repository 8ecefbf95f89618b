/*
 * Builds a FibConfiguration preset in which the constructor fills every inherited member at once:
 * a core version, a UTC time stamp, a single data sender and the next-sending limits. The sender
 * reads four LEDM source pages and posts to one destination. It also carries XPath lists of
 * elements to hash or remove in anonymous and PII modes. The PPU lists and the PII hash list are
 * empty rather than null. FibConfiguration names this type as a KnownType, so a data-contract
 * serializer can read or write it where the base type is expected.
 */
namespace Com.Hp.Evraria.Briberix.Pu.Nfib.Data
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// Data object to transfer the send configuration
    /// </summary>
    public class FibConfigurationDefaultLEDMMock : FibConfiguration
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FibConfigurationDefaultLEDMMock"/> class.
        /// </summary>
        public FibConfigurationDefaultLEDMMock()
        {
            // The version string is a fixed value; nothing here reads it from a server.
            FibCoreVersion = "1.2";
            // The stamp is the time of construction. The "u" format with the invariant culture
            // writes a sortable text ending in 'Z', and taking UtcNow makes that suffix true.
            ServerTimestamp = DateTime.UtcNow.ToString("u", CultureInfo.InvariantCulture);
            // This replaces the empty list the base constructor created, so this preset holds
            // exactly one sender.
            DataSenders = new List<DataSenderConf>()
            {
                new DataSenderConf()  
                {
                    // Anonymous mode hashes the serial and consumable identifiers and removes nine
                    // device and contact elements. PII mode hashes nothing and removes only three
                    // of those nine: UUID, CompanyName and CompanyContact.
                    Description = "Weekly or 18 jobs printer LEDM to Fibonacci",
                    HttpSources = new List<string>
                    {
                        "http://localhost/http://localhost/DevMgmt/ConsumableConfigDyn.xml",
                        "http://localhost/http://localhost/DevMgmt/ProductConfigDyn.xml",
                        "http://localhost/http://localhost/DevMgmt/ProductUsageDyn.xml",
                        "http://localhost/http://localhost/DevMgmt/ProductLogDyn.xml"
                    },
                    HttpDestinations = new List<string>
                    {
                        "https://collector.example/ledm/upl.ashx"
                    },
                    AnonymousModeHashElements = new List<string>
                    {
                        "/ccdyn:ConsumableConfigDyn//dd:SerialNumber",
                        "/ccdyn:ConsumableConfigDyn//dd2:ConsumableID",
                        "/ccdyn:ConsumableConfigDyn//ccdyn:ConsumableUniqueID",
                        "/prdcfgdyn2:ProductConfigDyn//dd:SerialNumber",
                        "/pudyn:ProductUsageDyn//dd:SupplySerialNumber"
                    },
                    AnonymousModeRemoveElements = new List<string>
                    {
                        "/prdcfgdyn2:ProductConfigDyn//dd:UUID",
                        "/prdcfgdyn2:ProductConfigDyn//dd:FirmwareDownloadID",
                        "/prdcfgdyn2:ProductConfigDyn//dd:AssetNumber",
                        "/prdcfgdyn2:ProductConfigDyn//dd:FriendlyName",
                        "/prdcfgdyn2:ProductConfigDyn//dd:ResourceURI",
                        "/prdcfgdyn2:ProductConfigDyn//prdcfgdyn:DeviceInformation",
                        "/prdcfgdyn2:ProductConfigDyn//dd:EmailAddress",
                        "/prdcfgdyn2:ProductConfigDyn//dd:CompanyName",
                        "/prdcfgdyn2:ProductConfigDyn//dd:CompanyContact",
                    },
                    PIIModeHashElements = new List<string>(),
                    PIIModeRemoveElements = new List<string>
                    {
                        "/prdcfgdyn2:ProductConfigDyn//dd:UUID",
                        "/prdcfgdyn2:ProductConfigDyn//dd:CompanyName",
                        "/prdcfgdyn2:ProductConfigDyn//dd:CompanyContact",
                    },
                    PPUModeHashElements = new List<string>(),
                    PPUModeRemoveElements = new List<string>()
                }
            };

            // Sending waits at most 168 hours, which is one week (7 × 24), and at least 60
            // minutes. MaxJobs and MaxEvents are left null, unlike the hour and minute limits.
            NextSending = new NextSendingConf()
            {
                MaxHours = 168,
                MaxJobs = null,
                MaxEvents = null,
                MinMinutes = 60
            };
        }
    }
}
