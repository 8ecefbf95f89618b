/*
 * Builds the FibConfiguration preset for XDM. The constructor sets a fixed core version, a UTC
 * stamp, one data sender that reads a single XML page, and the same next-sending limits as the
 * other presets. Unlike the LEDM preset, PII mode here hashes the account, user, machine and file
 * names. Anonymous and PII modes remove the same two element groups. FibConfiguration registers
 * this type as a KnownType for data-contract serialization.
 */
namespace Com.Hp.Evraria.Briberix.Pu.Nfib.Data
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// Data object to transfer the send configuration
    /// </summary>
    public class FibConfigurationDefaultXDM : FibConfiguration
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FibConfigurationDefaultXDM"/> class.
        /// </summary>
        public FibConfigurationDefaultXDM()
        {
            // The version is fixed, with the same value the other presets use.
            FibCoreVersion = "1.2";
            // The stamp is taken at construction in UTC, which matches the 'Z' that the "u" format
            // writes.
            ServerTimestamp = DateTime.UtcNow.ToString("u", CultureInfo.InvariantCulture);
            // This replaces the base constructor's empty list, leaving exactly one sender.
            DataSenders = new List<DataSenderConf>()
            {
                new DataSenderConf()
                {
                    // The XPath entries use the prefixes xdm, dd and job, which must be bound to
                    // namespaces wherever they are evaluated. The first remove entry drops only
                    // component groups that hold a component of type 'io'. The second drops the
                    // whole Services element.
                    Description = "weekly printer XDM to Fibonacci",
                    HttpSources = new List<string>
                    {
                        "http://localhost/hp/device/webAccess/instantSupportXml.htm"
                    },
                    HttpDestinations = new List<string>
                    {
                        "https://collector.example/xdm/upl.ashx"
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

            // Sending waits at most 168 hours (7 × 24, one week) and at least 60 minutes. The job
            // and event limits stay null.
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
