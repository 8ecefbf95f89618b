/*
 * Builds a second XDM FibConfiguration preset. Its version, hash and remove lists, and
 * next-sending limits are the same as those of FibConfigurationDefaultXDM. It differs in its
 * source address, and its destination is the same upload address as the LEDM presets rather than
 * the XDM one. Its description differs from the XDM preset's only in capitalisation. Because it is
 * a KnownType of FibConfiguration, a data-contract serializer can carry it in place of the base
 * type.
 */
namespace Com.Hp.Evraria.Briberix.Pu.Nfib.Data
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// Data object to transfer the send configuration
    /// </summary>
    public class FibConfigurationDefaultXDMMock : FibConfiguration
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FibConfigurationDefaultXDMMock"/> class.
        /// </summary>
        public FibConfigurationDefaultXDMMock()
        {
            // The fixed version matches the other presets.
            FibCoreVersion = "1.2";
            // The stamp is the time of construction in UTC, formatted with the invariant culture
            // as sortable text ending in 'Z'.
            ServerTimestamp = DateTime.UtcNow.ToString("u", CultureInfo.InvariantCulture);
            // This replaces the empty list set by the base constructor, so the preset has exactly
            // one sender.
            DataSenders = new List<DataSenderConf>()
            {
                new DataSenderConf()
                {
                    // PII mode hashes four name elements, and anonymous mode hashes those four
                    // plus the serial number. Both modes remove the io component groups and the
                    // Services element.
                    Description = "Weekly printer XDM to Fibonacci",
                    HttpSources = new List<string>
                    {
                        "http://localhost/http://localhost/hp/device/webAccess/instantSupportXml.htm"
                    },
                    HttpDestinations = new List<string>
                    {
                        "https://collector.example/ledm/upl.ashx"
                    },
                    AnonymousModeHashElements = new List<string>
                    {
                        "/xdm:Device//dd:SerialNumber",
                        "/xdm:Device//job:Account/dd:Name",
                        "/xdm:Device//job:Job//dd:UserName",
                        "/xdm:Device//job:Job//dd:MachineName",
                        "/xdm:Device//job:Job//dd:FileName"
                    },
                    AnonymousModeRemoveElements = new List<string>
                    {
                        "/xdm:Device/xdm:Information/xdm:ComponentGroup[xdm:Component[@componentType='io']]",
                        "/xdm:Device/xdm:Services"
                    },
                    PIIModeHashElements = new List<string>
                    {
                        "/xdm:Device//job:Account/dd:Name",
                        "/xdm:Device//job:Job//dd:UserName",
                        "/xdm:Device//job:Job//dd:MachineName",
                        "/xdm:Device//job:Job//dd:FileName"
                    },
                    PIIModeRemoveElements = new List<string>
                    {
                        "/xdm:Device/xdm:Information/xdm:ComponentGroup[xdm:Component[@componentType='io']]",
                        "/xdm:Device/xdm:Services"
                    },
                    PPUModeHashElements = new List<string>(),
                    PPUModeRemoveElements = new List<string>()
                }
            };

            // The limits are the same as in the other presets: at most 168 hours (7 × 24) and at
            // least 60 minutes, with the job and event limits left null.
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
