/*
 * Checks the module settings file ncipcfg.xml through the configurator classes, each loaded
 * through Sandbox.Load under a fresh settings root. The first test follows the lifecycle. The
 * first load finds no file, reports that nothing was loaded and still leaves a file behind. Values
 * then come from that file, and a value set on one instance is read back by the next. The second
 * test writes an older file by hand and checks which sections the next load replaces and which it
 * keeps.
 */
namespace NFibonacci.Tests
{
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Xml.Linq;
    using Com.Hp.Evraria.Briberix.Pu.Nfib.Business;
    using Com.Hp.Evraria.Briberix.Pu.Nfib.PrinterUtilityUUID;
    using Com.Hp.Evraria.Briberix.Pu.Nfib.Scheduler;
    using Com.Hp.Evraria.Briberix.Pu.Nfib.Sender;
    using Xunit;

    /// <summary>
    /// Module settings in ncipcfg.xml.
    /// </summary>
    public class ConfiguratorTests
    {
        [Fact]
        public void SettingsFileIsCreatedThenReadWrittenAndReadBack()
        {
            using (Sandbox box = new Sandbox())
            {
                NFiboSchedulerConfigurator first = Sandbox.Load(new NFiboSchedulerConfigurator());
                Assert.False(first.IsXmlLoaded);
                // 60000 is what the scheduler configurator reports when no file was loaded; the
                // written file gives 900000 instead, as the later instance shows.
                Assert.Equal(60000, first.GetNumericConfigValue("Looping"));
                // Reading Uuid needs the file, so this passes only if the first load wrote
                // ncipcfg.xml; the pattern is a lowercase GUID in 8-4-4-4-12 form.
                Assert.Matches("^[0-9a-f]{8}-([0-9a-f]{4}-){3}[0-9a-f]{12}$", box.Uuid);

                // Before the file is loaded, a set value stays in the defaults.
                first.SetStringConfigValue("Looping", "5");
                Assert.Equal(5, first.GetNumericConfigValue("Looping"));

                // A second instance loads the file the first one wrote and sees the file's
                // Looping, not the 5 set on the first instance.
                NFiboSchedulerConfigurator scheduler = Sandbox.Load(new NFiboSchedulerConfigurator());
                Assert.True(scheduler.IsXmlLoaded);
                Assert.Equal(900000, scheduler.GetNumericConfigValue("Looping"));
                // Collection properties are found by section, element name and the element's name
                // attribute, as in the lapse element built in the second test; here the Error
                // lapse is 60, the Error caducity true and the Main caducity false.
                Assert.Equal(60, scheduler.GetNumericConfigCollectionProperty("Lapses", "lapse", "Error"));
                Assert.True(scheduler.GetBooleanConfigCollectionProperty("Caducities", "caducity", "Error"));
                Assert.False(scheduler.GetBooleanConfigCollectionProperty("Caducities", "caducity", "Main"));

                Assert.Equal(box.Uuid, Sandbox.Load(new NFiboUUIDConfigurator()).GetStringConfigValue("PrinterUtilityUUID"));
                Assert.Equal("none", Sandbox.Load(new NFiboBusinessConfigurator()).GetStringConfigValue("business_region"));

                // One instance sets the value and a fresh one reads it, which shows that the value
                // reached the file and was not only kept in memory.
                Sandbox.Load(new NFiboSenderConfigurator()).SetStringConfigValue("Method", "PUT");
                NFiboSenderConfigurator sender = Sandbox.Load(new NFiboSenderConfigurator());
                Assert.Equal("PUT", sender.GetStringConfigValue("Method"));
                Assert.True(sender.GetBooleanConfigValue("Active"));
                // The file's ProtocolVersion parses to HTTP 1.0, the version SenderTests later
                // sees on the request line.
                Assert.Equal(HttpVersion.Version10, sender.GetVersionConfigValue("ProtocolVersion"));
                Assert.Equal("en-us", sender.GetConfigCollection("Headers", "header")["Accept-Language"]);
                // The Headers collection is keyed by each header's name and holds five entries by
                // default.
                Assert.Equal(5, sender.GetConfigCollection("Headers", "header").Count);
            }
        }

        [Fact]
        public void OlderSettingsFileIsUpgradedOnLoadKeepingBusiness()
        {
            using (Sandbox box = new Sandbox())
            {
                // The app folder is created by hand because no configurator has run yet to create
                // it.
                Directory.CreateDirectory(box.AppFolder);
                string file = Path.Combine(box.AppFolder, "ncipcfg.xml");
                new XElement(
                    "NCipCfg",
                    new XElement("Version", new XAttribute("value", "2.0.0.0")),
                    new XElement("UUID", new XElement("version", 1), new XElement("PrinterUtilityUUID", "old")),
                    new XElement("Business", new XElement("business_size", "large"), new XElement("business_type", "print"), new XElement("business_region", "emea")),
                    new XElement("Sender", new XElement("version", 1), new XElement("Method", "GET")),
                    new XElement("Scheduler", new XElement("version", 1), new XElement("Looping", 5))).Save(file);

                NFiboSchedulerConfigurator scheduler = Sandbox.Load(new NFiboSchedulerConfigurator());

                Assert.True(scheduler.IsXmlLoaded);
                // The old Looping of 5 is replaced by the default 900000, and the load rewrites
                // the file's version as 2.1.0.0.
                Assert.Equal(900000, scheduler.GetNumericConfigValue("Looping"));
                Assert.Equal("2.1.0.0", XElement.Load(file).Element("Version").Attribute("value").Value);
                // The UUID is generated again and Sender's Method falls back to POST, while
                // Business, which has no version element, keeps its value large.
                Assert.NotEqual("old", box.Uuid);
                Assert.Equal("POST", Sandbox.Load(new NFiboSenderConfigurator()).GetStringConfigValue("Method"));
                Assert.Equal("large", Sandbox.Load(new NFiboBusinessConfigurator()).GetStringConfigValue("business_size"));

                // Current sections of an older file keep their own lists, in place of the defaults.
                new XElement(
                    "NCipCfg",
                    new XElement("Version", new XAttribute("value", "2.0.0.0")),
                    new XElement("Sender", new XElement("version", 2), new XElement("Headers", new XElement("header", new XAttribute("name", "OS_type"), new XAttribute("value", "linux")))),
                    new XElement("Scheduler", new XElement("version", 2), new XElement("Looping", 5), new XElement("Lapses", new XElement("lapse", new XAttribute("name", "Main"), new XAttribute("value", "7"))))).Save(file);

                // Main's lapse of 7 and the lone linux OS_type header show that the written lists
                // survived; Single would throw if any default header had been merged in.
                Assert.Equal(7, Sandbox.Load(new NFiboSchedulerConfigurator()).GetNumericConfigCollectionProperty("Lapses", "lapse", "Main"));
                Assert.Equal("linux", Sandbox.Load(new NFiboSenderConfigurator()).GetConfigCollection("Headers", "header").Single().Value);
            }
        }
    }
}
