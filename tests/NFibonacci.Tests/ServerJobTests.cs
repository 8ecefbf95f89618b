/*
 * Tests how a device's configuration profile and the printer whitelist are fetched from the
 * FiboServer and cached under SharedFolder/cipFiles. It also tests which local file or built-in
 * default is used when neither the server nor a cache can supply them. Two more tests cover
 * SendWCF and NFiboDispatcher uploading through the same server. LoadProfile is the single way the
 * tests load a profile for product PN1 as JSON.
 */
namespace NFibonacci.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Text;
    using Com.Hp.Evraria.Briberix.Pu.Nfib.Configurator;
    using Com.Hp.Evraria.Briberix.Pu.Nfib.Data;
    using Com.Hp.Evraria.Briberix.Pu.Nfib.Dispatcher;
    using Com.Hp.Evraria.Briberix.Pu.Nfib.Interfaces;
    using Com.Hp.Evraria.Briberix.Pu.Nfib.Scheduler;
    using Com.Hp.Evraria.Briberix.Pu.Nfib.Sender;
    using Com.Hp.Evraria.Briberix.Pu.Nfib.Utils;
    using Xunit;

    /// <summary>
    /// Configuration profile, whitelist and WCF upload, against the stand-in server.
    /// </summary>
    public class ServerJobTests
    {
        /// <summary>
        /// A string.Format template whose doubled braces are literal JSON braces: {0} takes quoted
        /// destination URLs separated by commas, {1} the description and {2} the max hours, while
        /// min minutes is always 5.
        /// </summary>
        private const string Profile = "{{\"fibonacci-core-version\":\"1.2\",\"server-datetime-stamp\":\"2026-12-14 00:00:00Z\",\"data-senders\":[{{\"http-sources\":[\"http://localhost/usage.xml\"],\"http-destinations\":[{0}],\"description\":\"{1}\",\"anonymous-mode-hash-elements\":[],\"anonymous-mode-remove-elements\":[],\"PII-mode-hash-elements\":[],\"PII-mode-remove-elements\":[],\"PPU-mode-hash-elements\":[],\"PPU-mode-remove-elements\":[]}}],\"next-sending\":{{\"max-hours-until-next-sending\":{2},\"max-jobs-until-next-sending\":null,\"min-minutes-until-next-sending\":5}}}}";

        [Fact]
        public void ProfileComesFromTheServerClampedThenFromItsCache()
        {
            using (Sandbox box = new Sandbox())
            {
                using (FiboServer.FiboServer server = box.StartServer())
                {
                    // The served profile lists an https destination and an http one, with max
                    // hours 1000.
                    File.WriteAllText(Path.Combine(box.ServerData, "profiles", "PN1.json"), string.Format(Profile, "\"https://upload.vendor.example/upl\",\"http://localhost:8731/upload\"", "served to PN1", 1000));
                    FibConfiguration served = LoadProfile("SN1", FiboHelperConfigurationType.XDM).JsonConfigurationSettings;

                    Assert.Equal("served to PN1", served.DataSenders[0].Description);
                    // Loading cuts the source down to its path, drops the http destination, lowers
                    // max hours from 1000 to 730 and raises min minutes from 5 to 15.
                    Assert.Equal(new[] { "/usage.xml" }, served.DataSenders[0].HttpSources);
                    Assert.Equal(new[] { "https://upload.vendor.example/upl" }, served.DataSenders[0].HttpDestinations);
                    Assert.Equal(730, served.NextSending.MaxHours);
                    Assert.Equal(15, served.NextSending.MinMinutes);
                    // A null max jobs in the JSON stays null, and max events, absent from the
                    // template, is null as well.
                    Assert.Null(served.NextSending.MaxJobs);
                    Assert.Null(served.NextSending.MaxEvents);
                    // The served profile is stored under the serial number, which lets the next
                    // load work without the server.
                    Assert.True(File.Exists(Path.Combine(box.SharedFolder, "cipFiles", "printer_serv_conf_SN1.json")));
                }

                // With the server disposed, SN1 is loaded from that cache, still clamped to 730.
                NFiboConfiguratorInfoItemFile cached = LoadProfile("SN1", FiboHelperConfigurationType.XDM);
                Assert.True(cached.IsJsonLoaded);
                Assert.Equal("served to PN1", cached.JsonConfigurationSettings.DataSenders[0].Description);
                Assert.Equal(730, cached.JsonConfigurationSettings.NextSending.MaxHours);
            }
        }

        [Fact]
        public void WithoutServerNorCacheTheLocalFileThenTheBuiltInDefaultsAreUsed()
        {
            using (Sandbox box = new Sandbox())
            {
                // The local profile is named after the profile type, XDM here, inside
                // MakeJsonConfigPath.
                string local = Path.Combine(NFiboConfigurator.MakeJsonConfigPath(), "ncipcfgXDM.json");
                Directory.CreateDirectory(Path.GetDirectoryName(local));
                File.WriteAllText(local, string.Format(Profile, "\"https://upload.vendor.example/xdm\"", "local XDM file", 24));
                // Deleting in finally keeps a failed assert from leaving the file behind, and lets
                // the defaults case below run without it.
                try
                {
                    // SN2 has no cached profile and no server is running, so the local file is
                    // used, and its max hours of 24 is kept as written.
                    NFiboConfiguratorInfoItemFile file = LoadProfile("SN2", FiboHelperConfigurationType.XDM);
                    Assert.True(file.IsJsonLoaded);
                    Assert.Equal("local XDM file", file.JsonConfigurationSettings.DataSenders[0].Description);
                    Assert.Equal(24, file.JsonConfigurationSettings.NextSending.MaxHours);
                    Assert.NotNull(file.WhitelistSettings);

                    // The LEDM type does not read the XDM file and gets its own built-in default.
                    Assert.IsType<FibConfigurationDefaultLEDM>(LoadProfile("SN2", FiboHelperConfigurationType.LEDM).JsonConfigurationSettings);
                }
                finally
                {
                    File.Delete(local);
                }

                NFiboConfiguratorInfoItemFile defaults = LoadProfile("SN2", FiboHelperConfigurationType.XDM);
                // With the local file deleted nothing is loaded, and the XDM built-in defaults are
                // returned.
                Assert.False(defaults.IsJsonLoaded);
                Assert.IsType<FibConfigurationDefaultXDM>(defaults.JsonConfigurationSettings);
            }
        }

        [Fact]
        public void WhitelistComesFromTheServerThenItsCacheThenTheBuiltInList()
        {
            using (Sandbox box = new Sandbox())
            {
                string[] list = { "Printer A*", "Printer B" };
                using (FiboServer.FiboServer server = box.StartServer())
                {
                    File.WriteAllText(Path.Combine(box.ServerData, "whitelist.json"), "{\"fibonacci-core-version\":\"1.2\",\"printers-white-list\":[\"Printer A*\",\"Printer B\"]}");
                    // The server's list comes back unchanged, wildcard included, and is cached as
                    // server_whitelist.json.
                    Assert.Equal(list, new NFiboConfiguratorInfoItemFile("PN1", "SN1", "FW1").LoadJsonWhitelist());
                }

                // Without the server the cached list is returned; once the cache is deleted, the
                // built-in FibWhitelistDefault list is returned.
                Assert.Equal(list, new NFiboConfiguratorInfoItemFile("PN1", "SN1", "FW1").LoadJsonWhitelist());
                File.Delete(Path.Combine(box.SharedFolder, "cipFiles", "server_whitelist.json"));
                Assert.Equal(new FibWhitelistDefault().DataWhitelist, new NFiboConfiguratorInfoItemFile("PN1", "SN1", "FW1").LoadJsonWhitelist());

                // An empty answer is a failed request: the built-in list again, and no cache.
                using (FiboServer.FiboServer server = box.StartServer())
                {
                    File.WriteAllText(Path.Combine(box.ServerData, "whitelist.json"), string.Empty);
                    Assert.Equal(new FibWhitelistDefault().DataWhitelist, new NFiboConfiguratorInfoItemFile("PN1", "SN1", "FW1").LoadJsonWhitelist());
                    Assert.False(File.Exists(Path.Combine(box.SharedFolder, "cipFiles", "server_whitelist.json")));
                }
            }
        }

        [Fact]
        public void SendWcfUploadsThePacketWithItsHeadersAndReadsTheAnswer()
        {
            using (Sandbox box = new Sandbox())
            using (FiboServer.FiboServer server = box.StartServer())
            {
                // The non-ASCII letter makes the UTF-8 byte length differ from the character
                // count, which the BodyFileLength check relies on.
                string packet = "<usage serial=\"SN1\">pages 42 \u00fc</usage>";
                NFiboSender sender = new NFiboSender(Sandbox.App);

                Assert.True(sender.SendWCF(packet, NFiboConfigurator.AddressName, Sandbox.ServerAddress + "upload"));

                var upload = box.Uploads().Single();
                // The WCF body is the raw packet, unlike the form-encoded plain send.
                Assert.Equal(packet, upload.Key);
                Assert.StartsWith("POST /upload", upload.Value[0]);
                string md5 = NFiboSecureAlgorithms.ConvertStringToMD5Hash(packet);
                // The server hashes the body and answers Conflict when a sent Content-MD5 differs,
                // so a stored upload with this header means the two hashes agree.
                Assert.Contains("Content-MD5: " + md5, upload.Value);
                Assert.Contains("business_size: none", upload.Value);
                Assert.Contains("business_type: none", upload.Value);
                Assert.Contains("business_region: none", upload.Value);
                Assert.Contains("PrinterUtilityUUID: " + box.Uuid, upload.Value);
                // BodyFileLength and BodyMD5 come back from the server's JSON answer into
                // JsonDataResponseInfo.
                Assert.Equal(Encoding.UTF8.GetByteCount(packet), sender.JsonDataResponseInfo.BodyFileLength);
                Assert.Equal(md5, sender.JsonDataResponseInfo.BodyMD5);
            }
        }

        [Fact]
        public void FailedOrRefusedSendsReachTheCallerAsWebException()
        {
            using (Sandbox box = new Sandbox())
            {
                NFiboSender sender = new NFiboSender(Sandbox.App);
                // With no server listening the connection fails, and the failure reaches the
                // caller as WebException rather than a false result.
                Assert.Throws<WebException>(() => sender.SendWCF("<usage/>", NFiboConfigurator.AddressName, Sandbox.ServerAddress + "upload"));
                using (FiboServer.FiboServer server = box.StartServer())
                {
                    // The server answers a POST to the whitelist path with 405, and an empty
                    // packet also ends in WebException; Uploads stays empty, so nothing was stored
                    // for either.
                    Assert.Throws<WebException>(() => sender.SendWCF("<usage/>", NFiboConfigurator.AddressName, Sandbox.ServerAddress + "config/get-PU-printers-white-list"));
                    Assert.Throws<WebException>(() => sender.SendWCF(string.Empty, NFiboConfigurator.AddressName, Sandbox.ServerAddress + "upload"));
                    Assert.Empty(box.Uploads());
                }
            }
        }

        [Fact]
        public void DispatchSendsNewContentForMainTasksAndKeptContentForExpiringOnes()
        {
            using (Sandbox box = new Sandbox())
            using (FiboServer.FiboServer server = box.StartServer())
            {
                box.DebugMode();
                TestDevice device = new TestDevice("SN1");
                NFiboDispatcher dispatcher = new NFiboDispatcher(Sandbox.App);
                Uri destination = new Uri(Sandbox.ServerAddress + "upload");

                // A task whose Expires is left at false sends new content from MakeFiboContent.
                dispatcher.Dispatch(new NFiboTask { Server = destination }, device);
                File.WriteAllText(Path.Combine(box.AppFolder, "cipSN1.xml"), "<kept/>");
                // An expiring task sends what is kept in cipSN1.xml instead, so <kept/> is
                // uploaded second.
                dispatcher.Dispatch(new NFiboTask { Server = destination, Expires = true }, device);

                Assert.Equal(new[] { "<usage>SN1 1</usage>", "<kept/>" }, box.Uploads().Select(u => u.Key));
                // Each dispatch leaves one cipSN1_ file in the CIP folder that DebugMode created.
                Assert.Equal(2, Directory.GetFiles(Path.Combine(box.SharedFolder, "CIP"), "cipSN1_*.xml").Length);
            }
        }

        /// <summary>
        /// Product PN1 matches the PN1.json profile that tests write into the server data.
        /// </summary>
        private static NFiboConfiguratorInfoItemFile LoadProfile(string serialNumber, FiboHelperConfigurationType type)
        {
            NFiboConfiguratorInfoItemFile file = new NFiboConfiguratorInfoItemFile("PN1", serialNumber, "FW1");
            file.LoadConfiguration(Sandbox.App, FiboFormatFile.Json, type);
            return file;
        }
    }
}
