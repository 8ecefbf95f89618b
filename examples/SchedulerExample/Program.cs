/*
 * Runs one scheduler for one device from the command line. Main builds an ExampleDevice from five
 * arguments and registers it with NFiboScheduler as due now. It sets ForceDispatch, starts the
 * scheduler and stops it when Enter is pressed. Each call to MakeFiboContent reads the device's
 * content again from the file named by the fifth argument.
 */
namespace SchedulerExample
{
    using System;
    using System.IO;
    using Com.Hp.Evraria.Briberix.Pu.Nfib.Interfaces;
    using Com.Hp.Evraria.Briberix.Pu.Nfib.Scheduler;

    /// <summary>
    /// The caller's device: one printer, whose content is the text of a file.
    /// </summary>
    public class ExampleDevice : IFiboDevice
    {
        /// <summary>
        /// The file is read again on every MakeFiboContent call, so edits to it between dispatches
        /// are picked up.
        /// </summary>
        private readonly string contentFile;

        public ExampleDevice(string serialNumber, string productNumber, string firmware, FiboHelperConfigurationType type, string contentFile)
        {
            this.SerialNumber = serialNumber;
            this.ProductNumber = productNumber;
            this.FWVersion = firmware;
            this.ConfigurationProfileType = type;
            this.contentFile = contentFile;
        }

        public string Identifier
        {
            get { return this.SerialNumber; }
        }

        public string Content { get; set; }

        public bool HideConfidentialInformation { get; set; }

        public string ProductNumber { get; private set; }

        public string SerialNumber { get; private set; }

        public string FWVersion { get; private set; }

        public FiboHelperConfigurationType ConfigurationProfileType { get; private set; }

        public string MakeFiboContent()
        {
            return File.ReadAllText(this.contentFile);
        }

        /// <summary>
        /// Gives null rather than throwing when no file exists at the path; an existing file that
        /// cannot be read still throws.
        /// </summary>
        public string ReadLocalFiboContent(string fiboContentLocalPath)
        {
            return File.Exists(fiboContentLocalPath) ? File.ReadAllText(fiboContentLocalPath) : null;
        }
    }

    /// <summary>
    /// Usage: SchedulerExample.exe serialNumber productNumber firmware XDM|LEDM contentFile
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // Sets up log4net's basic console appender so that the library's log lines appear on
            // the console.
            log4net.Config.BasicConfigurator.Configure();
            // Fewer than five arguments throw IndexOutOfRangeException before any scheduler
            // exists, and Enum.Parse is case-sensitive, so only an exact name such as XDM or LEDM
            // is accepted.
            ExampleDevice device = new ExampleDevice(args[0], args[1], args[2], (FiboHelperConfigurationType)Enum.Parse(typeof(FiboHelperConfigurationType), args[3]), args[4]);

            using (NFiboScheduler scheduler = new NFiboScheduler("SchedulerExample"))
            {
                scheduler.Register(device, DateTime.Now);
                // Set before Start so the first tick already sees it; in the tests the scheduler
                // turns it back to false once it has dispatched.
                scheduler.ForceDispatch = true;
                scheduler.Start();
                Console.WriteLine("Scheduler started; press Enter to stop.");
                Console.ReadLine();
                scheduler.Stop();
            }
        }
    }
}
