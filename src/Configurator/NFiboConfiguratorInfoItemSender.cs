namespace Com.Hp.Evraria.Briberix.Pu.Nfib.Configurator
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Xml.Serialization;

    /// <summary>
    /// A class to manage the configuration sender information collection.
    /// </summary>
    public class NFiboConfiguratorInfoItemSender
    {
        /// <summary>
        /// Store the current version of configuration.
        /// </summary>
        private int currentVersion = 1;

        /// <summary>
        /// Store the last current version of configuration.
        /// </summary>
        private int lastVersion = 2;

        /// <summary>
        /// Left at 0 unless the file sets it.
        /// </summary>
        private int keepAlive;

        /// <summary>
        /// Store if the Fibonacci Module is active
        /// </summary>
        private int active = 1;

        /// <summary>
        /// Store where is the file that store the information about the servers.
        /// </summary>
        private string serversFile = "XMLCipServers.xml";

        /// <summary>
        /// Store the method post or get.
        /// </summary>
        private string method = "POST";

        /// <summary>
        /// Store the string with the user agent identification.
        /// </summary>
        private string userAgent = "NFibonacci for PU/2.0";

        /// <summary>
        /// Store the protocol version used for HTTP communication.
        /// </summary>
        private int protocolVersion = 10;

        /// <summary>
        /// Store the type of data that client will accept.
        /// </summary>
        private string accept = "*/*";

        /// <summary>
        /// Store the type of content that represents the data that client will send.
        /// </summary>
        private string contentType = "application/x-www-form-urlencoded";

        /// <summary>
        /// Store a collection of common headers.
        /// </summary>
        private Collection<FiboAttributeConfig> headers = new Collection<FiboAttributeConfig>()
        {
            new FiboAttributeConfig("Cache-Control", "no-cache"),
            new FiboAttributeConfig("Accept-Language", "en-us"),
            new FiboAttributeConfig("Accept-Encoding", "gzip,deflate"),
            new FiboAttributeConfig("Accept-Charset", "ISO-8859-1,utf-8;q=0.66,*;q=0.66"),
            new FiboAttributeConfig("OS_type", "windows")
        };

        /// <summary>
        /// Initializes a new instance of the <see cref="NFiboConfiguratorInfoItemSender" /> class.
        /// </summary>
        public NFiboConfiguratorInfoItemSender()
        {
        }

        /// <summary>
        /// Gets or sets the current version of the configuration.
        /// </summary>
        [XmlElement("version")]
        public int Version
        {
            // Starts at 1 while LastVersion is 2; CheckNewVersionFile replaces the whole sender
            // with defaults when a stored version is below 2.
            get
            {
                return this.currentVersion;
            }

            set
            {
                this.currentVersion = value;
            }
        }

        /// <summary>
        /// Gets or sets if the Fibonacci Module is active
        /// </summary>
        [XmlElement("Active")]
        public int Active
        {
            // An int flag rather than a bool; the default 1 means the module is on.
            get
            {
                return this.active;
            }

            set
            {
                this.active = value;
            }
        }

        /// <summary>
        /// Gets or sets where is the file that store the information about the servers.
        /// </summary>
        [XmlElement("ServersFile")]
        public string ServersFile
        {
            // A bare file name, so where it resolves depends on the reader's base directory.
            get
            {
                return this.serversFile;
            }

            set
            {
                this.serversFile = value;
            }
        }

        /// <summary>
        /// Serialized as the KeepAlive element; its meaning is up to the sender that reads it.
        /// </summary>
        [XmlElement("KeepAlive")]
        public int KeepAlive
        {
            get
            {
                return this.keepAlive;
            }

            // No range check; any int from the file is accepted.
            set
            {
                this.keepAlive = value;
            }
        }

        /// <summary>
        /// Gets or sets the method post or get.
        /// </summary>
        [XmlElement("Method")]
        public string Method
        {
            get
            {
                return this.method;
            }

            // Not validated; the value is passed on as the HTTP verb.
            set
            {
                this.method = value;
            }
        }

        /// <summary>
        /// Gets or sets the string with the user agent identification.
        /// </summary>
        [XmlElement("UserAgent")]
        public string UserAgent
        {
            get
            {
                return this.userAgent;
            }

            // Stored as written in the configuration file; changing it changes how the server
            // identifies the client.
            set
            {
                this.userAgent = value;
            }
        }

        /// <summary>
        /// Gets or sets the protocol version used for HTTP communication.
        /// </summary>
        [XmlElement("ProtocolVersion")]
        public int ProtocolVersion
        {
            // Defaults to 10; its mapping to an HTTP version is left to the sender.
            get
            {
                return this.protocolVersion;
            }

            set
            {
                this.protocolVersion = value;
            }
        }

        /// <summary>
        /// Gets or sets the type of data that client will accept.
        /// </summary>
        [XmlElement("Accept")]
        public string Accept
        {
            get
            {
                return this.accept;
            }

            set
            {
                this.accept = value;
            }
        }

        /// <summary>
        /// Gets or sets the type of content that represents the data that client will send.
        /// </summary>
        [XmlElement("ContentType")]
        public string ContentType
        {
            get
            {
                return this.contentType;
            }

            // Defaults to form URL encoding; the body must be encoded to match.
            set
            {
                this.contentType = value;
            }
        }

        /// <summary>
        /// Gets a collection of common headers.
        /// </summary>
        [XmlIgnore]
        public Collection<FiboAttributeConfig> Headers
        {
            // The file's entries come in through HeadersItems.
            get
            {
                return this.headers;
            }
        }

        /// <summary>
        /// Gets or sets the common headers as the XML file holds them. XmlSerializer sets an array
        /// as a whole, so the file's entries replace the defaults instead of being added to them.
        /// </summary>
        [XmlArrayItem("header", typeof(FiboAttributeConfig))]
        [XmlArray("Headers")]
        public FiboAttributeConfig[] HeadersItems
        {
            get
            {
                return this.headers.ToArray();
            }

            set
            {
                this.headers = new Collection<FiboAttributeConfig>(new List<FiboAttributeConfig>(value));
            }
        }

        /// <summary>
        /// Gets the last current version.
        /// </summary>
        public int LastVersion
        {
            // Read-only and not serialized as an element, so it always reflects the code.
            get
            {
                return this.lastVersion;
            }
        }
    }
}
