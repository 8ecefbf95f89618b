/*
 * Gives each test its own temporary settings root by pointing XDG_CONFIG_HOME at a new folder.
 * xUnit parallel runs are turned off because that variable belongs to the whole process and the
 * server uses one fixed address. A test creates a Sandbox in a using block and loads configurators
 * through Load or SetSetting. It may start the FiboServer on a copy of the test data and then read
 * back what the server stored through Uploads. Dispose deletes the whole root. TestDevice makes
 * content that changes on every call, so each upload can be told apart.
 */
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace NFibonacci.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Xml.Linq;
    using Com.Hp.Evraria.Briberix.Pu.Nfib.Configurator;
    using Com.Hp.Evraria.Briberix.Pu.Nfib.Interfaces;
    using Com.Hp.Evraria.Briberix.Pu.Nfib.Utils;
    using Xunit;

    /// <summary>
    /// A fresh XDG_CONFIG_HOME (Mono's AppData) for each test, so that no test writes into a real profile,
    /// and the stand-in server on cip.config's address with a copy of its data.
    /// </summary>
    public sealed class Sandbox : IDisposable
    {
        /// <summary>
        /// Names the application folder under Root and the task store; every configurator, sender
        /// and scheduler in the tests is given this name.
        /// </summary>
        public const string App = "NFiboTests";
        /// <summary>
        /// The address is fixed, so only one server can listen at a time; the tests dispose one
        /// server before they start another.
        /// </summary>
        public const string ServerAddress = "http://localhost:8731/";

        public Sandbox()
        {
            this.Root = Path.Combine(Path.GetTempPath(), "nfibo-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(this.Root);
            // Set for the whole process and not restored by Dispose; each new Sandbox overwrites
            // it.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", this.Root);
        }

        public string Root { get; private set; }

        public string AppFolder
        {
            get { return Path.Combine(this.Root, "HP", App); }
        }

        /// <summary>
        /// The folder named by Constants.ApplicationName, which holds the cipFiles cache and the
        /// CIP folder made by DebugMode.
        /// </summary>
        public string SharedFolder
        {
            get { return Path.Combine(this.Root, "HP", Constants.ApplicationName); }
        }

        public string ServerData
        {
            get { return Path.Combine(this.Root, "server"); }
        }

        public string Uuid
        {
            // Loads the file on every access and throws if ncipcfg.xml or its UUID element is
            // missing, so it is used only after a configurator has loaded.
            get { return XElement.Load(Path.Combine(this.AppFolder, "ncipcfg.xml")).Element("UUID").Element("PrinterUtilityUUID").Value; }
        }

        /// <summary>
        /// Loads as XML with the XDM profile type and returns the same instance, so a getter or
        /// setter can be chained onto the call.
        /// </summary>
        public static T Load<T>(T configurator) where T : NFiboConfigurator
        {
            configurator.LoadConfiguration(App, FiboFormatFile.Xml, FiboHelperConfigurationType.XDM);
            return configurator;
        }

        /// <summary>
        /// Writes one value into ncipcfg.xml, creating the file first.
        /// </summary>
        public static void SetSetting<T>(string item, string value) where T : NFiboConfigurator, new()
        {
            // The first load creates ncipcfg.xml if it is absent; the second instance then loads
            // that file, so its SetStringConfigValue is written to the file rather than to
            // in-memory defaults, as ConfiguratorTests shows.
            Load(new T());
            Load(new T()).SetStringConfigValue(item, value);
        }

        public static void WaitFor(Func<bool> condition)
        {
            // Polls up to 400 times at 50 ms, about 20 seconds, then checks once more, so a
            // condition that never holds fails the test instead of hanging it.
            for (int i = 0; i < 400 && !condition(); i++)
            {
                Thread.Sleep(50);
            }

            Assert.True(condition());
        }

        public void DebugMode()
        {
            // Only creates the CIP folder under SharedFolder;
            // DispatchSendsNewContentForMainTasksAndKeptContentForExpiringOnes expects one
            // cipSN1_*.xml file per dispatch in it.
            Directory.CreateDirectory(Path.Combine(this.SharedFolder, "CIP"));
        }

        public FiboServer.FiboServer StartServer()
        {
            // Every .json file under the data folder beside the test assembly is copied with its
            // relative path and overwrites any earlier copy, so a test can edit ServerData files
            // without touching the originals.
            string source = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            foreach (string file in Directory.GetFiles(source, "*.json", SearchOption.AllDirectories))
            {
                string target = Path.Combine(this.ServerData, file.Substring(source.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target, true);
            }

            // Start opens the listener before it returns, so a request sent right after the call
            // is accepted.
            FiboServer.FiboServer server = new FiboServer.FiboServer(ServerAddress, this.ServerData);
            server.Start();
            return server;
        }

        /// <summary>
        /// The stored uploads in the order the server received them: body text and request header lines.
        /// </summary>
        public List<KeyValuePair<string, string[]>> Uploads()
        {
            string folder = Path.Combine(this.ServerData, "uploads");
            // A missing folder gives an empty list. Files are ordered by the counter after the
            // last underscore, not by name, so upload 10 comes after upload 9. Key is the body
            // text and Value is the header file's lines, the first line being the request line.
            return !Directory.Exists(folder) ? new List<KeyValuePair<string, string[]>>() : Directory.GetFiles(folder, "*.body")
                .OrderBy(f => int.Parse(Path.GetFileNameWithoutExtension(f).Split('_').Last()))
                .Select(f => new KeyValuePair<string, string[]>(File.ReadAllText(f), File.ReadAllLines(Path.ChangeExtension(f, ".headers"))))
                .ToList();
        }

        public void Dispose()
        {
            // Removes settings, server data and uploads together; the tests declare the server
            // inside the Sandbox's using, so it is disposed before this runs.
            Directory.Delete(this.Root, true);
        }
    }

    /// <summary>
    /// The caller's device: each new content is numbered.
    /// </summary>
    public class TestDevice : IFiboDevice
    {
        /// <summary>
        /// Counts MakeFiboContent calls, so each content differs: SN1's first is &lt;usage&gt;SN1
        /// 1&lt;/usage&gt; and its second ends in 2.
        /// </summary>
        private int made;

        public TestDevice(string serialNumber)
        {
            this.SerialNumber = serialNumber;
        }

        public string Identifier
        {
            get { return this.SerialNumber; }
        }

        public string Content { get; set; }

        public bool HideConfidentialInformation { get; set; }

        public string ProductNumber
        {
            get { return "PN1"; }
        }

        public string SerialNumber { get; private set; }

        public string FWVersion
        {
            get { return "FW1"; }
        }

        public FiboHelperConfigurationType ConfigurationProfileType
        {
            get { return FiboHelperConfigurationType.XDM; }
        }

        public string MakeFiboContent()
        {
            // The pre-increment starts numbering at 1, and the counter belongs to the instance, so
            // a new TestDevice with the same serial starts again at 1.
            return "<usage>" + this.SerialNumber + " " + ++this.made + "</usage>";
        }

        public string ReadLocalFiboContent(string fiboContentLocalPath)
        {
            return File.Exists(fiboContentLocalPath) ? File.ReadAllText(fiboContentLocalPath) : null;
        }
    }
}
