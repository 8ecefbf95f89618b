namespace Com.Hp.Evraria.Briberix.Pu.Nfib.Configurator
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Json;
    using System.ServiceModel;
    using System.ServiceModel.Web;
    using System.Text;
    using System.Xml;
    using System.Xml.Linq;
    using System.Xml.Serialization;
    using Com.Hp.Evraria.Briberix.Pu.Nfib.Data;
    using Com.Hp.Evraria.Briberix.Pu.Nfib.Interfaces;
    using Com.Hp.Evraria.Briberix.Pu.Nfib.Logger;
    using Com.Hp.Evraria.Briberix.Pu.Nfib.Services;
    using Com.Hp.Evraria.Briberix.Pu.Nfib.Utils;
    using log4net;

    /// <summary>
    /// Configuration base class it stores configuration from an XML file.
    /// </summary> 
    public abstract class NFiboConfigurator
    {
        /// <summary>
        /// FiboConfigurationFileVersion String for check allow version in the Server request.
        /// </summary>
        private const string FiboConfigurationFileVersion = "1.2";

        /// <summary>
        /// This string holds the XML file name, as a knowledge of the subclasses.
        /// </summary>
        private string xmlFileName = "ncipcfg.xml";

        /// <summary>
        /// Stores the Path for the configuration file.
        /// </summary>
        private string filePath = string.Empty;

        /// <summary>
        /// Instance of the object handling configuration settings.
        /// </summary>
        private NFiboConfiguratorInfo configurationInfo = new NFiboConfiguratorInfo();

        /// <summary>
        /// Instance of the object handling Json configuration settings.
        /// </summary>
        private FibConfiguration jsonConfigurationInfo = new FibConfiguration();

        /// <summary>
        /// Instance of the object handling Json whitelist.
        /// </summary>
        private FibWhitelist whiteListInfo = new FibWhitelist();

        /// <summary>
        /// This string holds the XML content
        /// </summary>
        private XElement xmlConfigContent;

        /// <summary>
        /// This holds the module whose XML section is used
        /// </summary>
        private FiboModule module;

        /// <summary>
        /// This string holds the Json Printer file name for LEDM. To be used if Configurator can't find config file for Server.
        /// </summary>
        private string ledmFileName = "ncipcfgLEDM.json";

        /// <summary>
        /// This string holds the Json Printer file name for XDM. To be used if Configurator can't find config file for Server.
        /// </summary>
        private string xdmFileName = "ncipcfgXDM.json";

        /// <summary>
        /// The address name for the endpoint element in configuration file.
        /// </summary>
        private static string addressName = "FibRestHeleniServer";

        /// <summary>
        /// The configuration file name for the Host endpoint.
        /// </summary>
        private static string configurationServiceClientFileName = "cip.config";

        /// <summary>
        /// The logger to use.
        /// </summary>
        private static ILog logger = NFiboLogger.Log4NetLogger;

        /// <summary>
        /// Initializes a new instance of the <see cref="NFiboConfigurator" /> class.
        /// </summary>
        protected NFiboConfigurator()
        {
        }

        /// <summary>
        /// Gets or sets the address name for the endpoint element in configuration file.
        /// </summary>
        public static string AddressName
        {
            get
            {
                return addressName;
            }

            set
            {
                addressName = value;
            }
        }

        /// <summary>
        /// Gets or sets the configuration file name for the Host endpoint.
        /// </summary>
        public static string ConfigurationServiceClientFileName
        {
            get
            {
                return configurationServiceClientFileName;
            }

            set
            {
                configurationServiceClientFileName = value;
            }
        }

        /// <summary>
        /// Gets Json local LEDM file name
        /// </summary>
        public string LedmFileName
        {
            get 
            { 
                return this.ledmFileName; 
            }
        }

        /// <summary>
        /// Gets Json local XDM file name
        /// </summary>
        public string XdmFileName
        {
            get 
            { 
                return this.xdmFileName; 
            }
        }

        /// <summary>
        /// Gets a value indicating whether configuration xml has been loaded or is using the hard-coded values.
        /// </summary>
        public bool IsXmlLoaded { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether configuration json has been loaded or is using the hard-coded values.
        /// </summary> 
        public bool IsJsonLoaded { get; protected set; }

        /// <summary>
        /// Gets a value the Xml configuration settings object.
        /// </summary>
        public NFiboConfiguratorInfo ConfigurationSettings
        {
            get
            {
                return this.configurationInfo;
            }
        }

        /// <summary>
        /// Gets or sets a value the Json configuration settings object.
        /// </summary>
        public FibConfiguration JsonConfigurationSettings
        {
            get
            {
                return this.jsonConfigurationInfo;
            }

            set
            {
                this.jsonConfigurationInfo = value;
            }
        }

        /// <summary>
        /// Gets or sets a value the whitelist object.
        /// </summary>
        public FibWhitelist WhitelistSettings
        {
            get
            {
                return this.whiteListInfo;
            }

            set
            {
                this.whiteListInfo = value;
            }
        }

        /// <summary>
        /// Gets or sets a value the configuration settings path.
        /// </summary>
        public string FilePath
        {
            get
            {
                return this.filePath;
            }

            set
            {
                this.filePath = value;
            }
        }

        /// <summary>
        /// Gets or sets the logger to use.
        /// </summary>
        protected static ILog Logger
        {
            get
            {
                return NFiboConfigurator.logger;
            }

            set
            {
                NFiboConfigurator.logger = value;
            }
        }

        /// <summary>
        /// Gets or sets a value the module override for this module.
        /// </summary>
        protected FiboModule Module
        {
            get
            {
                return this.module;
            }

            set
            {
                this.module = value;
            }
        }

        /// <summary>
        /// Gets or sets the value with the Product Number and Firmware value.
        /// </summary>
        protected string ProductNumber { get; set; }

        /// <summary>
        /// Gets or sets the value with the Serial number value.
        /// </summary>
        protected string SerialNumber { get; set; }

        /// <summary>
        /// Gets or sets the value with the FW version.
        /// </summary>
        protected string FWVersion { get; set; }

        /// <summary>
        /// Creates Folder if it doesn't exist.
        /// </summary>
        /// <param name="filePath">Folder path to create.</param>
        public static void CreateFolderIfNotExist(string filePath)
        {
            // The check uses File.Exists on a directory path. CreateDirectory does nothing for an
            // existing folder, so calling this again only adds a log line.
            if (!string.IsNullOrEmpty(filePath) && !File.Exists(filePath))
            {
                Directory.CreateDirectory(filePath);
                logger.Info("The directory \"" + filePath + "\" has been created.");
            }
        }

        /// <summary>
        /// Getter for ApplicationData directory
        /// </summary>
        /// <param name="name">Path to config file</param>
        /// <returns>Application config data path</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1650:ElementDocumentationMustBeSpelledCorrectly", Justification = "appdata has been reviewed. It is OK")]
        public static string MakeConfigPath(string name)
        {
            string appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            // Example: name "App" gives %APPDATA%\HP\App\ with a trailing separator, so
            // Path.Combine can append a file name.
            string path = "HP\\" + name + "\\";
            string configPath = Path.Combine(appData, path);
            logger.Info("Configuration path: '" + configPath + "'");
            return configPath;
        }

        /// <summary>
        /// Getter for ApplicationData directory
        /// </summary>
        /// <param name="name">Path to config file</param>
        /// <param name="folder">Path to config file</param>
        /// <returns>Application config data path</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1650:ElementDocumentationMustBeSpelledCorrectly", Justification = "appdata has been reviewed. It is OK")]
        public static string MakeConfigPath(string name, string folder)
        {
            string configPath = MakeConfigPath(name);
            string appDataPath = Path.Combine(configPath, folder);
            // The subfolder is created only when name is non-empty.
            if (!string.IsNullOrEmpty(name) && !Directory.Exists(appDataPath))
            {
                Directory.CreateDirectory(appDataPath);
            }
            logger.Info("Subfolder path: '" + appDataPath + "'");
            return appDataPath;
        }

        /// <summary>
        /// Getter for Json Cip file path.
        /// </summary>
        /// <returns>Cip file path.</returns>
        public static string MakeJsonConfigPath()
        {
            string appDirectory = AppDomain.CurrentDomain.BaseDirectory;
            string path = "CIP";
            string configPath = Path.Combine(appDirectory, path);
            logger.Info("Configuration path: '" + configPath + "'");
            return configPath;
        }

        /// <summary>
        /// Getter for the path to the local config file.
        /// </summary> 
        /// <param name="name">The application's data path's name.</param>  
        /// <param name="objectType">Object type to set the flag.</param>  
        /// <param name="serialNumber">Serial number from Printer</param>  
        /// <returns>The path to the local config file path. The invoker should open it for serialization.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1650:ElementDocumentationMustBeSpelledCorrectly", Justification = "appdata has been reviewed. It is OK")]
        public static string ConfigurationCipFilesPath(string name, Type objectType, string serialNumber)
        {
            // generate whithelist or printer config file name.
            string fileName = string.Empty;
            // Example: name "App" gives %APPDATA%\HP\App\cipFiles\, and that folder is created if
            // missing.
            string rootDataPath = MakeConfigPath(name, Constants.CipFilesFolder);

            if (objectType == typeof(FibWhitelist))
            {
                fileName = Path.GetFullPath(Path.Combine(rootDataPath, "server_whitelist.json"));
            }
            else if (!string.IsNullOrEmpty(serialNumber))
            {
                // Each printer gets its own cache file, e.g. printer_serv_conf_ABC.json. An empty
                // serial number returns an empty path.
                fileName = Path.GetFullPath(Path.Combine(rootDataPath, string.Format(CultureInfo.InvariantCulture, "printer_serv_conf_{0}.json", serialNumber)));
            }

            return fileName;
        }

        /// <summary>
        /// Loads the Configuration settings. It will try to load on the following order if fails:
        /// 1) local file.
        /// 2) application data if local file doesn't exist.
        /// 3) default data if both of the above fails.
        /// </summary>
        /// <param name="name">Application name.</param>
        /// <param name="formatFile">Format file to open.</param>
        /// <param name="configType">Type of configuration LEDM or XDM.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1650:ElementDocumentationMustBeSpelledCorrectly", Justification = "appdata, reviewed. It is OK")]
        public void LoadConfiguration(string name, FiboFormatFile formatFile, FiboHelperConfigurationType configType)
        {
            // Load configuration of specific file
            switch (formatFile)
            {
                case FiboFormatFile.Xml:
                    LoadXmlConfiguration(name);
                    break;
                case FiboFormatFile.Json:
                    LoadJsonConfiguration(name, configType);
                    break;
            }
        }

        /// <summary>
        /// Write Configuration file.
        /// </summary>
        /// <param name="name">File name.</param>
        /// <param name="objectType">Object type to set the flag.</param>
        /// <param name="serialNumber">The device Serial Number.</param>
        /// <param name="formatFile">The file format.</param>
        /// <exception cref="InvalidOperationException">When the operation is invalid.</exception>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1650:ElementDocumentationMustBeSpelledCorrectly", Justification = "appdata, reviewed. It is OK")]
        public void WriteConfiguration(string name, Type objectType, string serialNumber, FiboFormatFile formatFile)
        {
            // FilePath is overwritten here, and the serializers write to it, so the next read uses
            // this path too.
            FilePath = ConfigurationCipFilesPath(name, objectType, serialNumber);
            switch (formatFile)
            {
                case FiboFormatFile.Xml:
                    SerializeXml();
                    break;
                case FiboFormatFile.Json:
                    SerializeJson(objectType);
                    break;
            }
        }

        /// <summary>
        /// Save the object to Config file Xml.
        /// </summary>
        public void SerializeXml()
        {
            FileStream writer = null;
            try
            {
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                ns.Add(string.Empty, string.Empty);
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(NFiboConfiguratorInfo));
                // FileMode.Create truncates an existing file, so a failed serialization can leave
                // it partly written.
                writer = new FileStream(this.FilePath, FileMode.Create);
                xmlSerializer.Serialize(writer, this.configurationInfo, ns);
                // After Close, writer is set to null so the finally block does not dispose it a
                // second time.
                writer.Close();
                writer = null;
            }
            finally
            {
                if (null != writer)
                {
                    writer.Dispose();
                }
            }
        }

        /// <summary>
        /// Save the object to Config file Json.
        /// </summary>
        /// <param name="objectType">Object type to set the flag.</param>
        /// <exception cref="InvalidOperationException">When the operation is invalid.</exception>
        public void SerializeJson(Type objectType)
        {
            FileStream writer = null;
            try
            {
                DataContractJsonSerializer jsonSerializer = new DataContractJsonSerializer(objectType);
                // If the type matches neither branch, the file is still created and truncated but
                // left empty.
                writer = new FileStream(this.FilePath, FileMode.Create);
                if (objectType == typeof(FibWhitelist))
                {
                    jsonSerializer.WriteObject(writer, this.WhitelistSettings);
                }

                if (objectType == typeof(FibConfiguration))
                {
                    jsonSerializer.WriteObject(writer, this.JsonConfigurationSettings);
                }

                writer.Close();
                writer = null;
            }
            finally
            {
                if (null != writer)
                {
                    writer.Dispose();
                }
            }
        }

        /// <summary>
        /// Deserialize the object type.
        /// </summary>
        /// <param name="objectType">Object Type with use when serialize.</param>
        /// <param name="formatFile">Format file to open.</param>
        /// <returns>A value from HPFiboError enumerator.</returns>
        public HPFiboError Deserialize(Type objectType, FiboFormatFile formatFile)
        {
            // An unrecognized format returns Unknown without touching any file.
            HPFiboError result = HPFiboError.Unknown;

            // Load configuration of specific file
            switch (formatFile)
            {
                case FiboFormatFile.Xml:
                    result = this.ReadXmlFile(objectType);
                    break;

                case FiboFormatFile.Json:
                    result = this.ReadJsonFile(objectType);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Set a string setting value in the XML
        /// </summary>
        /// <param name="item">Setting name</param>
        /// <param name="value">Setting value</param>
        public void SetStringConfigValue(string item, string value)
        {
            if (item != null && value != null)
            {
                logger.Info("Setting item: '" + item + "' with value='" + value + "'");
                if (this.IsXmlLoaded)
                {
                    // Element lookups throw NullReferenceException when the module or item element
                    // is missing. The whole document is saved on every set.
                    this.xmlConfigContent.Element(module.ToString()).Element(item).SetValue(value);
                    this.xmlConfigContent.Save(this.FilePath);
                }
                else
                {
                    this.SetDefaultConfigValue(item, value);
                }
            }
            else
            {
                throw new ArgumentNullException(item == null ? "item" : "value");
            }
        }

        /// <summary>
        /// Gets a string configuration settings value.
        /// </summary>
        /// <param name="item">Settings name</param>
        /// <returns>The settings value</returns>
        public string GetStringConfigValue(string item)
        {
            string result = null;

            if (item != null)
            {
                // When XML is loaded, the value comes from the module's section of the file.
                // Otherwise the subclass supplies the default.
                result = this.IsXmlLoaded ? this.xmlConfigContent.Element(module.ToString()).Element(item).Value : this.GetDefaultConfigValue(item);
                logger.Info("Getting item: '" + item + "' with value='" + result + "'");
            }
            else
            {
                throw new ArgumentNullException("item");
            }

            return result;
        }

        /// <summary>
        /// Gets a boolean configuration settings value.
        /// </summary>
        /// <param name="item">Settings name</param>
        /// <returns>The settings value</returns>
        public bool GetBooleanConfigValue(string item)
        {
            string value = this.GetStringConfigValue(item);
            // Booleans are stored as integers: "0" gives false, and any other integer such as "1"
            // or "-3" gives true. Text such as "true" throws FormatException.
            return Convert.ToBoolean(Convert.ToInt16(value, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Gets an int configuration settings value.
        /// </summary>
        /// <param name="item">Settings name</param>
        /// <returns>The settings value</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1650:ElementDocumentationMustBeSpelledCorrectly", Justification = "Int, reviewed. It is OK")]
        public int GetNumericConfigValue(string item)
        {
            string value = this.GetStringConfigValue(item);
            return Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Get the Http version for the configuration value.
        /// </summary>
        /// <param name="item">Configuration value item.</param>
        /// <returns>The server Http version configuration.</returns>
        public Version GetVersionConfigValue(string item)
        {
            string versionStr = this.GetStringConfigValue(item);

            Version version = null;
            // Only "10" and "11" are recognized. Any other value returns null, so callers must
            // handle a null Version.
            if (versionStr == "10")
            {
                version = HttpVersion.Version10;
            }
            else if (versionStr == "11")
            {
                version = HttpVersion.Version11;
            }

            return version;
        }

        /// <summary>
        /// Gets a collection of string configuration settings value as a Dictionary.
        /// </summary>
        /// <param name="item">Settings name</param>
        /// <param name="collection">The collection container name in the settings</param>
        /// <returns>The settings value</returns>
        public Dictionary<string, string> GetConfigCollection(string item, string collection)
        {
            Dictionary<string, string> configCollection = null;
            if (item != null && collection != null)
            {
                configCollection = this.IsXmlLoaded ? this.GetXmlConfigCollection(item, collection) : this.GetDefaultConfigCollection(item, collection);
            }
            else
            {
                string name = item == null ? "item" : "collection";
                throw new ArgumentNullException(name);
            }

            return configCollection;
        }

        /// <summary>
        /// Gets the value of an item in collection in string format
        /// </summary>
        /// <param name="item">The name of the item containing the collection</param>
        /// <param name="collection">The name of the item in the collection</param>
        /// <param name="property">The property name to get</param>
        /// <returns>The property value</returns>
        public string GetStringConfigCollectionProperty(string item, string collection, string property)
        {
            Dictionary<string, string> items = this.GetConfigCollection(item, collection);
            // A missing property throws KeyNotFoundException.
            return items[property];
        }

        /// <summary>
        /// Gets the value of an item in collection in integer format
        /// </summary>
        /// <param name="item">The name of the item containing the collection</param>
        /// <param name="collection">The name of the item in the collection</param>
        /// <param name="property">The property name to get</param>
        /// <returns>The property value</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1650:ElementDocumentationMustBeSpelledCorrectly", Justification = "Int, reviewed. It is OK")]
        public int GetNumericConfigCollectionProperty(string item, string collection, string property)
        {
            string value = this.GetStringConfigCollectionProperty(item, collection, property);
            return Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Gets the value of an item in collection in boolean format
        /// </summary>
        /// <param name="item">The name of the item containing the collection</param>
        /// <param name="collection">The name of the item in the collection</param>
        /// <param name="property">The property name to get</param>
        /// <returns>The property value</returns>
        public bool GetBooleanConfigCollectionProperty(string item, string collection, string property)
        {
            string value = this.GetStringConfigCollectionProperty(item, collection, property);
            return Convert.ToBoolean(Convert.ToInt16(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Execute a request such as Configuration or Whitelist.
        /// </summary> 
        /// <param name="configRequest">Config.Configuration for configuration request.</param>  
        /// <returns>A value from HPFiboError enumerator.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "The Dispose is called in the finally.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Exception is required because we don't know the type of the exception.")]
        public HPFiboError ExecuteRequestConfigurationFile(ConfigRequest configRequest)
        {
            HttpStatusCode httpStatus = HttpStatusCode.NotFound;

            HPFiboError result = HPFiboError.Unknown;
            FibonacciServiceClient configurationService = null;
            IFiboService configurationClientChannel = null;
            Type objectType = null;
            FibConfiguration configuration = null;
            FibWhitelist whitelist = null;

            // The prefix only labels log lines, so the whitelist and configuration requests can be
            // told apart.
            string logPrefix = configRequest == ConfigRequest.Whitelist ? "WHITE_LIST: " : "CONFIG_FILE: ";
            logger.Info(logPrefix + "NFiboConfigurator:ExecuteRequestConfigurationFile() - Reading configuration ");
            try
            {
                logger.Info(logPrefix + "NFiboConfigurator:ExecuteRequestConfigurationFile() - CIP config file: " + ConfigurationServiceClientFileName);
                logger.Info(logPrefix + "NFiboConfigurator:ExecuteRequestConfigurationFile() - Address name: " + AddressName);
                configurationService = new FibonacciServiceClient(ConfigurationServiceClientFileName, AddressName);
                configurationClientChannel = configurationService.CreateChannel();

                // Headers must be set inside the scope, because WebOperationContext.Current is
                // bound to this channel only while the scope is active.
                using (new OperationContextScope(configurationClientChannel as IContextChannel))
                {
                    WebOperationContext.Current.OutgoingRequest.ContentType = "application/x-www-form-urlencoded";
                    WebOperationContext.Current.OutgoingRequest.UserAgent = "Fibonacci for PU Win/4.2";
                    WebOperationContext.Current.OutgoingRequest.Accept = "application/json";
                    if (configRequest == ConfigRequest.Configuration)
                    {
                        logger.Info(logPrefix + "Product Number: [" + this.ProductNumber + "] FWVersion: [" + this.FWVersion + "] Serial Number: [" + this.SerialNumber + "]");
                        // The answer replaces the settings only on a 200 status below; an empty
                        // answer (null) throws here and counts as a failed request.
                        configuration = configurationClientChannel.GetConfigurationProfile(FiboConfigurationFileVersion, this.ProductNumber, this.FWVersion, this.SerialNumber);
                        objectType = configuration.GetType();
                    }
                    else
                    {
                        whitelist = configurationClientChannel.GetWhitelist(FiboConfigurationFileVersion);
                        objectType = whitelist.GetType();
                    }

                    // IncomingResponse is read after the call returns; the status of that reply
                    // decides whether the cache is written.
                    httpStatus = WebOperationContext.Current.IncomingResponse.StatusCode;
                    switch (httpStatus)
                    {
                        case HttpStatusCode.OK:
                            result = HPFiboError.Success;

                            if (objectType == typeof(FibWhitelist))
                            {
                                // Whitelists are cached under a fixed application name, without a
                                // serial number.
                                this.WhitelistSettings = whitelist;
                                this.WriteConfiguration(Constants.ApplicationName, objectType, string.Empty, FiboFormatFile.Json);
                            }

                            if (objectType == typeof(FibConfiguration))
                            {
                                // The cache file is named after the serial number, so without one
                                // the profile is used but not cached.
                                this.JsonConfigurationSettings = configuration;
                                if (!string.IsNullOrEmpty(this.SerialNumber))
                                {
                                    this.WriteConfiguration(Constants.ApplicationName, objectType, this.SerialNumber, FiboFormatFile.Json);
                                }
                            }

                            logger.Info(logPrefix + "Success reading from the server.");
                            logger.Info(logPrefix + @"HTTP status 200: The request succeeded.");

                            break;
                        case HttpStatusCode.MethodNotAllowed:
                            result = HPFiboError.CommunicationError;
                            logger.Warn(logPrefix + "Error reading from the server.");
                            logger.Warn(logPrefix + @"HTTP status 405: Client issues a request using a method (HTTP verb) other than GET.");
                            break;
                        case HttpStatusCode.InternalServerError:
                            result = HPFiboError.CommunicationError;
                            logger.Warn(logPrefix + "Error reading from the server.");
                            logger.Warn(logPrefix + @"HTTP status 500: A generic error has occurred on the server.");
                            break;
                        default:
                            result = HPFiboError.CommunicationError;
                            logger.Warn(logPrefix + "Error reading from the server.");
                            logger.Warn(logPrefix + @"Other HTTP status: general server errors.");
                            break;
                    }
                }
            }
            catch (ProtocolException e)
            {
                result = HPFiboError.ServerError;
                logger.Warn(logPrefix + "Error reading from the server.");
                logger.Warn("Error in sending GET - " + e.Message);
            }
            catch (SerializationException e)
            {
                result = HPFiboError.InvalidOperation;
                logger.Warn(logPrefix + "Error reading from the server.");
                logger.Warn("NFiboConfigurator:ExecuteRequestConfigurationFile() - " + e.Message);
            }
            catch (ArgumentException e)
            {
                result = HPFiboError.InvalidOperation;
                logger.Warn(logPrefix + "Error reading from the server.");
                logger.Warn("NFiboConfigurator:ExecuteRequestConfigurationFile() - " + e.Message);
            }
            catch (InvalidOperationException e)
            {
                result = HPFiboError.InvalidOperation;
                logger.Warn(logPrefix + "Error reading from the server.");
                logger.Warn("NFiboConfigurator:ExecuteRequestConfigurationFile() - " + e.Message);
            }
            catch (CommunicationException e)
            {
                result = HPFiboError.CommunicationError;
                logger.Warn(logPrefix + "Error reading from the server.");
                logger.Warn("NFiboConfigurator:ExecuteRequestConfigurationFile() - " + e.Message);
            }
            catch (TimeoutException e)
            {
                result = HPFiboError.CommunicationError;
                logger.Warn(logPrefix + "Error reading from the server.");
                logger.Warn("NFiboConfigurator:ExecuteRequestConfigurationFile() - " + e.Message);
            }
            catch (Exception e)
            {
                result = HPFiboError.ServerError;
                logger.Warn(logPrefix + "Error reading from the server.");
                logger.Warn("Error in sending GET - " + e.Message);
            }
            finally
            {
                // The client is disposed before the channel. Both are null-checked because
                // construction may fail partway.
                if (configurationService != null)
                {
                    configurationService.Dispose();
                }

                if (configurationClientChannel != null)
                {
                    ((IDisposable)configurationClientChannel).Dispose();
                }
            }

            return result;
        }
        
        /// <summary>
        /// Loads DefaultConfiguration for LEDM.
        /// </summary>
        public void LoadDefaultConfigurationLEDM()
        {
            this.JsonConfigurationSettings = new FibConfigurationDefaultLEDM();
        }

        /// <summary>
        /// Loads DefaultConfiguration for XDM.
        /// </summary>
        public void LoadDefaultConfigurationXDM()
        {
            this.JsonConfigurationSettings = new FibConfigurationDefaultXDM();
        }

        /// <summary>
        /// Gets a set of string which specifies the URI to the specification used by this web service.
        /// </summary>
        /// <returns>Returns a set of string which specifies the URI to the specification used by this web service.</returns>
        public string[] LoadJsonWhitelist()
        {
            string[] whiteList = null;

            // Check if the Server is running then return Json whitelist file.
            HPFiboError result = this.ExecuteRequestConfigurationFile(ConfigRequest.Whitelist);
            // Fallback order is server, then cached server file, then built-in list. The returned
            // array may be null if the source has no entries.
            if (result == HPFiboError.Success)
            {
                // If Server is success returns the server data white list.
                whiteList = this.WhitelistSettings.DataWhitelist;
                logger.Info("WHITE_LIST: Success reading server whitelist.");
            }
            else
            {
                // If Server fails success then hold on the urls file stored.
                result = this.LoadJsonLocalFileWhitelist(Constants.ApplicationName);
                if (result == HPFiboError.Success)
                {
                    // If Server request fails, returns the White List file get from the Server stored.
                    whiteList = this.WhitelistSettings.DataWhitelist;
                    logger.Info("WHITE_LIST: Success reading file whitelist.");
                }
                else
                {
                    // The built-in list replaces WhitelistSettings and is not written to disk.
                    this.LoadDefaultWhitelist();
                    whiteList = this.WhitelistSettings.DataWhitelist;
                    logger.Info("WHITE_LIST: Success reading Hardcoded whitelist.");
                }
            }

            return whiteList;
        }

        /// <summary>
        /// Gets the default value of a configuration setting.
        /// </summary>
        /// <param name="item">Settings name</param>
        /// <returns>The settings value</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1650:ElementDocumentationMustBeSpelledCorrectly", Justification = "Configurer, Reviewed. It is OK")]
        protected abstract string GetDefaultConfigValue(string item);

        /// <summary>
        /// Sets the default value of a configuration setting.
        /// </summary>
        /// <param name="item">Setting name</param>
        /// <param name="value">Setting value</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1650:ElementDocumentationMustBeSpelledCorrectly", Justification = "Configurer, Reviewed. It is OK")]
        protected abstract void SetDefaultConfigValue(string item, string value);

        /// <summary>
        /// Gets the default collection of configuration settings as a Dictionary.
        /// </summary>
        /// <param name="item">Settings name</param>
        /// <param name="collection">The collection container name in the settings</param>
        /// <returns>The settings value</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1650:ElementDocumentationMustBeSpelledCorrectly", Justification = "Configurer, Reviewed. It is OK")]
        protected abstract Dictionary<string, string> GetDefaultConfigCollection(string item, string collection);

        /// <summary>
        /// Gets a collection of string configuration settings value as a Dictionary.
        /// </summary>
        /// <param name="item">Settings name</param>
        /// <param name="collection">The collection container name in the settings</param>
        /// <returns>The settings value</returns>
        protected Dictionary<string, string> GetXmlConfigCollection(string item, string collection)
        {
            XElement itemToRead = this.xmlConfigContent.Element(module.ToString()).Element(item);
            // Descendants matches at any depth below the item, not only direct children.
            var kids = from child in itemToRead.Descendants(collection) select child;
            Dictionary<string, string> configCollection = new Dictionary<string, string>();
            foreach (var child in kids)
            {
                // Duplicate name attributes throw ArgumentException, and a child without a name or
                // value attribute throws NullReferenceException.
                configCollection.Add(child.Attribute("name").Value, child.Attribute("value").Value);
            }

            return configCollection;
        }

        /// <summary>
        /// Opens XML config file and loads it, otherwise sets xmlConfigContent to null
        /// </summary>
        /// <param name="path">Path to the XML config file</param>
        /// <param name="createIfNotExists">Whether to create the config file if not found or not</param>
        /// <returns>Result of the opening: true == success, false == failure</returns>
        protected bool OpenXmlConfigFile(string path, bool createIfNotExists)
        {
            bool result = false;

            if(File.Exists(path))
            {
                // Before loading all the configuration, check the versions of the program and the configuration file
                // If the versions doesn't match, serialize the current configuration file updated with the new versions
                Deserialize(this.ConfigurationSettings.GetType(), FiboFormatFile.Xml);

                if (this.ConfigurationSettings.CheckNewVersionFile())
                {
                    // SerializeXml writes to this.FilePath, which the caller has already pointed
                    // at path.
                    this.SerializeXml();
                }

                try
                {
                    this.xmlConfigContent = XElement.Load(path);
                }
                catch (XmlException)
                {
                    // Re-create the file and load it
                    this.CreateNewAndLoadConfigFile(path);
                }

                // True is returned even when the file had to be re-created.
                result = true;
            }
            else if (createIfNotExists)
            {
                this.CreateNewAndLoadConfigFile(path);
                // A newly created file returns false, so IsXmlLoaded stays false and the getters
                // use the subclass defaults until the next load.
                return result;
            }

            return result;
        }

        /// <summary>
        /// Opens Json config file and loads it.
        /// </summary>
        /// <param name="objectType">Object type to instance json file.</param>
        /// <param name="path">Path to the Json config file.</param>
        /// <returns>Result of the opening: true == success, false == failure.</returns>
        /// <exception cref="InvalidOperationException">When the operation is invalid.</exception>
        protected bool OpenJsonFile(Type objectType, string path)
        {
            bool result = false;

            // Deserialize reads this.FilePath, so the caller must set FilePath to the same value
            // as path. A missing file skips deserialization, and the current settings object is
            // left unchanged.
            if (File.Exists(path) && this.Deserialize(objectType, FiboFormatFile.Json) == HPFiboError.Success)
            {
               result = true;
            }

            return result;
        }

        /// <summary>
        /// Creates a new XML file and loads it.
        /// </summary>
        /// <param name="path">Path.</param>
        /// <exception cref="InvalidOperationException">When the operation is invalid.</exception>
        private void CreateNewAndLoadConfigFile(string path)
        {
            // Every newly created file gets a new UUID; existing files keep theirs.
            this.configurationInfo.UUID.ValueUUID = NFiboConfiguratorInfo.CreateUUID();
            this.SerializeXml();
            this.xmlConfigContent = XElement.Load(path);
        }

        /// <summary>
        /// Reads Json file.
        /// </summary>
        /// <param name="jsonTypeObject">Type of the Json type.</param>
        /// <returns>A value from HPFiboError enumerator.</returns>
        private HPFiboError ReadJsonFile(Type jsonTypeObject)
        {
            HPFiboError result = HPFiboError.Unknown;
            try
            {
                DataContractJsonSerializer jsonSerializer = new DataContractJsonSerializer(jsonTypeObject);
                // ReadAllText decodes the file, and the text is then re-encoded as UTF-16;
                // DataContractJsonSerializer detects that encoding from the stream.
                string file = File.ReadAllText(this.FilePath);
                using (MemoryStream memStream = new MemoryStream(Encoding.Unicode.GetBytes(file)))
                {
                    if (jsonTypeObject == typeof(FibConfiguration))
                    {
                        // The as cast gives null when the JSON root does not match, yet the result
                        // is still Success.
                        this.JsonConfigurationSettings = jsonSerializer.ReadObject(memStream) as FibConfiguration;
                    }
                    else
                    {
                        this.WhitelistSettings = jsonSerializer.ReadObject(memStream) as FibWhitelist;
                    }
                }

                result = HPFiboError.Success;
            }
            catch (SerializationException)
            {
                result = HPFiboError.InvalidOperation;
                logger.Error("NFiboConfigurator:ReadJsonFile() - Malformed json format.");
            }
            catch (FileNotFoundException)
            {
                result = HPFiboError.FileNotFound;
                logger.Error("NFiboConfigurator:ReadJsonFile() - File Not Found Exception.");
            }
            catch (InvalidOperationException)
            {
                result = HPFiboError.InvalidOperation;
                logger.Error("NFiboConfigurator:ReadJsonFile() - Invalid Operation Exception.");
            }
            catch (ArgumentException)
            {
                result = HPFiboError.Unknown;
                logger.Error("NFiboConfigurator:ReadJsonFile() - Unknown Exception.");
            }

            return result;
        }

        /// <summary>
        /// Reads Xml file.
        /// </summary>
        /// <param name="objectType">Type of the Xml object type.</param>
        /// <returns>A value from HPFiboError enumerator.</returns>
        private HPFiboError ReadXmlFile(Type objectType)
        {
            HPFiboError result = HPFiboError.Unknown;
            FileStream reader = null;
            try
            {
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                ns.Add(string.Empty, string.Empty);
                XmlSerializer xmlSerializer = new XmlSerializer(objectType);
                reader = new FileStream(this.FilePath, FileMode.Open);
                // XmlResolver is set to null so the read does not resolve external entities or DTD
                // references.
                XmlReader xmlReader = new XmlTextReader(reader) { XmlResolver = null };

                // Only NFiboConfiguratorInfo is deserialized. For any other type the file is
                // opened and closed, and Success is returned without a read.
                if (objectType == typeof(NFiboConfiguratorInfo))
                {
                    this.configurationInfo = (NFiboConfiguratorInfo)xmlSerializer.Deserialize(xmlReader);
                }

                reader.Close();
                reader = null;

                result = HPFiboError.Success;
            }
            catch (FileNotFoundException)
            {
                result = HPFiboError.FileNotFound;
                // On failure configurationInfo is reset to a fresh object, so later serialization
                // writes the built-in values rather than stale ones.
                this.configurationInfo = new NFiboConfiguratorInfo();
                logger.Error("NFiboConfigurator:ReadXmlFile() - File Not Found Exception.");
            }
            catch (InvalidOperationException)
            {
                result = HPFiboError.InvalidOperation;
                this.configurationInfo = new NFiboConfiguratorInfo();
                logger.Error("NFiboConfigurator:ReadXmlFile() - Invalid Operation Exception.");
            }
            finally
            {
                if (reader != null)
                {
                    reader.Dispose();
                }
            }

            return result;
        }

        /// <summary>
        /// Loads Xml configuration file.
        /// </summary>
        /// <param name="name">File name.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1650:ElementDocumentationMustBeSpelledCorrectly", Justification = "appdata has been reviewed. It is OK")]
        private void LoadXmlConfiguration(string name)
        {
            // The working directory file ncipcfg.xml is tried first and is never created there
            // (createIfNotExists is false).
            this.FilePath = this.xmlFileName;
            this.IsXmlLoaded = this.OpenXmlConfigFile(this.xmlFileName, false);

            if (!this.IsXmlLoaded && name != null && name.Length > 0)
            {
                // MakeConfigPath gives a folder, e.g. %APPDATA%\HP\<name>\. The file name is added
                // after the folder exists.
                this.FilePath = MakeConfigPath(name);
                if (!File.Exists(this.FilePath))
                {
                    logger.Info("Can not load the xml configuration file \"" + this.FilePath + "\" from app folder.");
                }

                if (this.FilePath != null && this.FilePath.Length > 0)
                {
                    CreateFolderIfNotExist(this.FilePath);
                    this.FilePath = Path.GetFullPath(Path.Combine(this.FilePath, this.xmlFileName));

                    // Here the file is created when missing, so a later write has a target.
                    this.IsXmlLoaded = this.OpenXmlConfigFile(this.FilePath, true);
                    if (!this.IsXmlLoaded)
                    {
                        logger.Error("Can not load the XLM configuration file from appdata folder.");
                    }
                }
            }
        }

        /// <summary>
        /// Loads JSON local file configuration.
        /// </summary>
        /// <param name="name">Application name.</param>
        /// <param name="configType">Type of the configuration.</param>
        /// <returns>A value from HPFiboError enumerator.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1650:ElementDocumentationMustBeSpelledCorrectly", Justification = "apppdata, reviewed. It is OK")]
        private HPFiboError LoadJsonLocalFileConfiguration(string name, FiboHelperConfigurationType configType)
        {
            HPFiboError result = HPFiboError.Unknown;

            // LEDM and XDM configuration files need to be differentiated
            if (string.IsNullOrEmpty(this.FilePath))
            {
                this.FilePath = configType == FiboHelperConfigurationType.LEDM ? this.ledmFileName : this.xdmFileName;
            }
            
            // OpenJsonFile reads from this.FilePath, not from the path argument alone, so FilePath
            // must be set before each call.
            this.IsJsonLoaded = this.OpenJsonFile(typeof(FibConfiguration), this.FilePath);

            // The application folder fallback is skipped when name is null or empty, and the
            // result then stays Unknown.
            if (!this.IsJsonLoaded && name != null && name.Length > 0)
            {
                this.FilePath = MakeJsonConfigPath();
                if (this.FilePath != null && this.FilePath.Length > 0)
                {
                    this.FilePath = Path.GetFullPath(Path.Combine(this.FilePath, configType == FiboHelperConfigurationType.LEDM ? this.ledmFileName : this.xdmFileName));

                    // Check if Json Config configuration is able to deserialize the object.  
                    this.IsJsonLoaded = this.OpenJsonFile(typeof(FibConfiguration), this.FilePath);
                    if (this.IsJsonLoaded)
                    {
                        result = HPFiboError.Success;

                        logger.Info("NFiboConfigurator:LoadJsonLocalFileConfiguration - Local JSON file loaded correctly.");
                        logger.Info("CONFIG_FILE: Success reading " + configType + " local config file.");
                    }
                    else
                    {
                        logger.Error("NFiboConfigurator:LoadJsonLocalFileConfiguration - Cannot load the JSON local configuration file from appdata folder.");
                        logger.Error("CONFIG_FILE: Error reading " + configType + " local config file.");
                        result = HPFiboError.FileNotFound;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Loads Json configuration.
        /// </summary>
        /// <param name="name">File name.</param>
        /// <param name="configType">Type of the configuration.</param>
        private void LoadJsonConfiguration(string name, FiboHelperConfigurationType configType)
        {
            // First load the HARDCODED CONFIG FILE.
            logger.Info("CONFIG_FILE: Firstly the HARDCODED CONFIG FILE is loaded.");
            
            // The built-in defaults are loaded first so that JsonConfigurationSettings always
            // holds a usable object, even when the server, the cache and the local file all fail.
            HPFiboError result = HPFiboError.Unknown;
            if (configType == FiboHelperConfigurationType.LEDM)
            {
                this.LoadDefaultConfigurationLEDM();
                logger.Info("CONFIG_FILE: Success reading LEDM Hardcoded config file.");
            }
            else
            {
                this.LoadDefaultConfigurationXDM();
                logger.Info("CONFIG_FILE: Success reading XDM Hardcoded config file.");
            }

            // Check if the Config Server is running. If Fails, Json file load from file stored.
            result = this.ExecuteRequestConfigurationFile(ConfigRequest.Configuration);

            // Check if the cache file is available to read.
            if (result != HPFiboError.Success)
            {
                // Try to load a cache Config.
                // The cache path is rebuilt from the serial number, so an empty SerialNumber gives
                // an empty path and the cache read fails, falling through to the local file step.
                // It is read from the folder that ExecuteRequestConfigurationFile writes it to.
                this.FilePath = ConfigurationCipFilesPath(Constants.ApplicationName, typeof(FibConfiguration), this.SerialNumber);

                // Check if Json Config Cache configuration is able to deserialize the object.                    
                this.IsJsonLoaded = this.OpenJsonFile(typeof(FibConfiguration), this.FilePath);

                if (!this.IsJsonLoaded)
                {
                    // Config Server and Cache load Fails. Then setting Default Local File.
                    logger.Info("CONFIG_FILE: Error reading caching Server config file.");
                    // The result of the local file step is not returned to any caller; when it
                    // fails, the built-in defaults loaded at the start stay in place.
                    result = this.LoadJsonLocalFileConfiguration(name, configType);
                }
                else
                {
                    logger.Info("CONFIG_FILE: Success reading caching Server config file.");
                }
            }
        }

        /// <summary>
        /// Loads Json whitelist.
        /// </summary>
        /// <param name="name">File name.</param> 
        /// <returns>A value from HPFiboError enumerator.</returns>
        private HPFiboError LoadJsonLocalFileWhitelist(string name)
        {
            HPFiboError result = HPFiboError.Unknown;

            this.FilePath = ConfigurationCipFilesPath(name, this.WhitelistSettings.GetType(), string.Empty);

            // Check if Json Config configuration is able to deserialize the object. 
            this.IsJsonLoaded = this.OpenJsonFile(this.WhitelistSettings.GetType(), this.FilePath);
            if (this.IsJsonLoaded)
            {
                result = HPFiboError.Success;
                logger.Info("NFiboConfigurator:LoadJsonLocalFileWhitelist - Local JSON whitelist file loaded correctly.");
            }
            else
            {
                logger.Error("NFiboConfigurator:LoadJsonLocalFileWhitelist - Can not load the JSON whitelist local configuration file from appdata folder.");
                result = HPFiboError.FileNotFound;
            }

            return result;
        }

        /// <summary>
        /// Loads hard-coded whitelist URIs.
        /// </summary> 
        private void LoadDefaultWhitelist()
        {
            this.WhitelistSettings = new FibWhitelistDefault();
        }
    }
}
