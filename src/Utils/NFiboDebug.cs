namespace Com.Hp.Evraria.Briberix.Pu.Nfib.Utils
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using Com.Hp.Evraria.Briberix.Pu.Nfib.Interfaces;
    using Com.Hp.Evraria.Briberix.Pu.Nfib.Logger;
    using log4net;

    /// <summary>
    /// Contain methods to manage the use of debug en Fibonacci
    /// </summary>
    public static class NFiboDebug
    {
        /// <summary>
        /// Store the instance of the log manager.
        /// </summary>
        private static ILog logger = NFiboLogger.Log4NetLogger;
        
        /// <summary>
        /// Store the name of the debug folder.
        /// </summary>
        private static string folderDebug = "CIP";

        /// <summary>
        /// Store the directory to be created inside of the AppData.
        /// </summary>
        private static string companyName = "HP";

        /// <summary>
        /// Store the subdirectory inside of CompanyName into the AppData.
        /// </summary>
        private static string applicationName = Constants.ApplicationName;

        /// <summary>
        /// Gets a value indicating whether gets the debugging mode of file system
        /// </summary>
        public static bool IsDebug
        {
            get
            {
                // The file system is checked on every read, so creating or deleting the folder
                // toggles debug mode without a restart.
                return GetDebugMode();
            }
        }

        /// <summary>
        /// Gets or sets the debug complete data path to save the data that fibonacci send
        /// </summary>
        public static string DebugCompletePath
        {
            // Set as a side effect of reading IsDebug; stays null until then.
            get;
            set;
        }

        /// <summary>
        /// Make the path needed to be created.
        /// </summary>
        /// <param name="companyName">The name of the company</param>
        /// <param name="name">The name of the aplication</param>
        /// <returns>The complete path</returns>
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1650:ElementDocumentationMustBeSpelledCorrectly", Justification = "appdata has been reviewed. It is OK")]
        public static string MakeApplicationDataPath(string companyName, string name)
        {
            string appDataDirectory = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            // The trailing backslash lets callers add a folder name straight on, as GetDebugMode
            // does with "CIP".
            string relativePath = companyName + "\\" + name + "\\";
            return Path.Combine(appDataDirectory, relativePath);
        }

        /// <summary>
        /// Save the packet content in Local Temp Folder
        /// </summary>
        /// <param name="device">contains the content to be saved.</param>
        /// <param name="fiboContentLocalPath">path of the file</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Exception is required because we don't know the type of the exception.")]
        public static void SaveContentToLocalPath(IFiboDevice device, string fiboContentLocalPath)
        {
            Stream stream = null;
            if (device == null)
            {
                logger.Info("Device object is null.");
                return;
            }

            try
            {
                logger.Info("Starting saving packet.");                
                // A missing path and empty content are logged as one error, though only a path
                // problem is described.
                if (!string.IsNullOrEmpty(fiboContentLocalPath) && !string.IsNullOrEmpty(device.Content))
                {
                    byte[] info = System.Text.Encoding.UTF8.GetBytes(device.Content);
                    // File.Create overwrites an existing file at that path.
                    stream = File.Create(fiboContentLocalPath);
                    stream.Write(info, 0, info.Length);
                    logger.Info("Packet was saved.");
                }
                else
                {
                    logger.Error("There was an error while trying to create the path.");
                }
            }
            catch (Exception e)
            {
                // Failures are only logged, so debug saving never stops the send.
                logger.Info("Writing process fails. " + e.Message);
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
        }

        /// <summary>
        /// Check whether the debug folder exists.
        /// </summary>
        /// <returns>Return if the fibonacci debug mode is active</returns>
        private static bool GetDebugMode()
        {
            bool result = false;
            // For example, %AppData%\HP\HP DesignJet Utility\CIP; the folder is never created
            // here, only looked for.
            DebugCompletePath = MakeApplicationDataPath(companyName, applicationName) + folderDebug;
            if (Directory.Exists(DebugCompletePath))
            {
                result = true;
            }

            return result;
        }
    }
}
