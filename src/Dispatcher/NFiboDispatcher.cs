namespace Com.Hp.Evraria.Briberix.Pu.Nfib.Dispatcher
{
    using System;
    using System.Globalization;
    using System.IO;
    using log4net;
    using Com.Hp.Evraria.Briberix.Pu.Nfib.Configurator;
    using Com.Hp.Evraria.Briberix.Pu.Nfib.Interfaces;
    using Com.Hp.Evraria.Briberix.Pu.Nfib.Logger;
    using Com.Hp.Evraria.Briberix.Pu.Nfib.Scheduler;
    using Com.Hp.Evraria.Briberix.Pu.Nfib.Sender;
    using Com.Hp.Evraria.Briberix.Pu.Nfib.Utils;

    /// <summary>
    /// Class to manage NFibo tasks.
    /// </summary>
    public class NFiboDispatcher
    {
        /// <summary>
        /// NFibo Dispatcher logger.
        /// </summary>
        private static ILog logger = NFiboLogger.Log4NetLogger;

        /// <summary>
        /// Sender that uploads the content of a dispatched task.
        /// </summary>
        private NFiboSender sender;

        /// <summary>
        /// Application name for configuration.
        /// </summary>
        private string applicationName;

        /// <summary>
        /// Initializes a new instance of the <see cref="NFiboDispatcher"/> class.
        /// </summary>
        public NFiboDispatcher()
        {
            applicationName = null;
            // Without an application name the sender is built with null, and the configuration
            // path is derived from a null name.
            sender = new NFiboSender(null);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NFiboDispatcher"/> class.
        /// </summary>
        /// <param name="applicationName">Fibonacci Host Application Name.</param>
        public NFiboDispatcher(string applicationName)
        {
            this.applicationName = applicationName;
            sender = new NFiboSender(this.applicationName);
        }

        /// <summary>
        /// Dispatch a task into the device.
        /// </summary>
        /// <param name="task">task to be dispatched.</param>
        /// <param name="device">Device where task will be dispatched on.</param>
        public void Dispatch(NFiboTask task, IFiboDevice device)
        {
            if (device != null && task != null)
            {
                string cipxml = string.Format(
                        CultureInfo.InvariantCulture, "cip{0}.xml", device.Identifier);
                string path = Path.GetFullPath(Path.Combine(NFiboConfigurator.MakeConfigPath(applicationName), cipxml));

                // An expired task reuses the locally stored content, otherwise new content is packed
                if (task.Expires)
                {
                    // An expired task resends the content saved locally for this device instead of
                    // collecting new content.
                    device.Content = device.ReadLocalFiboContent(path);
                }
                else
                {
                    device.Content = device.MakeFiboContent();
                }

                // The debug dump is written only after a successful send. A failed send is neither
                // logged nor thrown here.
                if (sender.SendWCF(device.Content, NFiboConfigurator.AddressName, task.Server.AbsoluteUri))
                {
                    logger.Info("The task has been sent successfully.");
                    if (NFiboDebug.IsDebug)
                    {
                        // The timestamp goes down to ten-thousandths of a second, so repeated
                        // dumps for one device get distinct file names.
                        string cipDump = string.Format(CultureInfo.InvariantCulture, "cip{0}_{1:yyyyMMdd_HHmmssffff}.xml", device.Identifier, DateTime.Now);
                        string xmlLocation = Path.GetFullPath(Path.Combine(NFiboDebug.DebugCompletePath, cipDump));
                        NFiboDebug.SaveContentToLocalPath(
                            device, xmlLocation);
                    }
                }
            }
            else
            {
                // When both are null, the device is the one reported.
                string paramName = (device == null) ? "device" : "task";
                throw new ArgumentNullException(paramName);
            }
        }
    }
}
