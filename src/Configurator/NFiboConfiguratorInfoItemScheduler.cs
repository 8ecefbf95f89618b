namespace Com.Hp.Evraria.Briberix.Pu.Nfib.Configurator
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Xml.Serialization;

    /// <summary>
    /// A class to manage the scheduler configuration information.
    /// </summary>
    public class NFiboConfiguratorInfoItemScheduler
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
        /// Store the looping value.
        /// </summary>
        private int looping = 900000;

        /// <summary>
        /// Store the lapses.
        /// </summary>
        private Collection<FiboAttributeConfig> lapses = new Collection<FiboAttributeConfig>()
        {
            new FiboAttributeConfig("Main", "10080"),
            new FiboAttributeConfig("Error", "60")
        };

        /// <summary>
        /// Store the caducities.
        /// </summary>
        private Collection<FiboAttributeConfig> caducities = new Collection<FiboAttributeConfig>()
        {
            new FiboAttributeConfig("Main", "0"),
            new FiboAttributeConfig("Error", "1")
        };

        /// <summary>
        /// Store the retries lapses.
        /// </summary>
        private Collection<FiboAttributeConfig> retries = new Collection<FiboAttributeConfig>()
        {
            new FiboAttributeConfig("Main", "-1"),
            new FiboAttributeConfig("Error", "24")
        };

        /// <summary>
        /// Store the URL sequence.
        /// </summary>
        private Collection<FiboAttributeConfig> urls = new Collection<FiboAttributeConfig>()
        {
            new FiboAttributeConfig("1", "https://collector.example/ledm/upl.ashx"),
            new FiboAttributeConfig("2", "https://portal.example/post-embed/ewspost")
        };

        /// <summary>
        /// Initializes a new instance of the <see cref="NFiboConfiguratorInfoItemScheduler" /> class.
        /// </summary>
        public NFiboConfiguratorInfoItemScheduler()
        {
        }

        /// <summary>
        /// Gets or sets the current version of the configuration.
        /// </summary>
        [XmlElement("version")]
        public int Version
        {
            // Starts at 1 while LastVersion is 2; CheckNewVersionFile replaces the whole scheduler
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
        /// Gets or sets the looping value.
        /// </summary>
        [XmlElement("Looping")]
        public int Looping
        {
            // Defaults to 900000, which is 15 minutes if the value is in milliseconds.
            get
            {
                return this.looping;
            }

            set
            {
                this.looping = value;
            }
        }

        /// <summary>
        /// Gets the Lapses of time before launch a send again of a packet that cannot be sent.
        /// </summary>
        [XmlIgnore]
        public Collection<FiboAttributeConfig> Lapses
        {
            // The file's entries come in through LapsesItems.
            get
            {
                return this.lapses;
            }
        }

        /// <summary>
        /// Gets or sets the lapses as the XML file holds them. XmlSerializer sets an array
        /// as a whole, so the file's entries replace the defaults instead of being added to them.
        /// </summary>
        [XmlArrayItem("lapse", typeof(FiboAttributeConfig))]
        [XmlArray("Lapses")]
        public FiboAttributeConfig[] LapsesItems
        {
            get
            {
                return this.lapses.ToArray();
            }

            set
            {
                this.lapses = new Collection<FiboAttributeConfig>(new List<FiboAttributeConfig>(value));
            }
        }

        /// <summary>
        /// Gets the different types of caducities in Fibonacci.
        /// </summary>
        [XmlIgnore]
        public Collection<FiboAttributeConfig> CaducityList
        {
            // The Main/Error names are shared with Lapses and Retries, so entries across the three
            // lists pair up by name.
            get
            {
                return this.caducities;
            }
        }

        /// <summary>
        /// Gets or sets the caducities as the XML file holds them. XmlSerializer sets an array
        /// as a whole, so the file's entries replace the defaults instead of being added to them.
        /// </summary>
        [XmlArrayItem("caducity", typeof(FiboAttributeConfig))]
        [XmlArray("Caducities")]
        public FiboAttributeConfig[] CaducityListItems
        {
            get
            {
                return this.caducities.ToArray();
            }

            set
            {
                this.caducities = new Collection<FiboAttributeConfig>(new List<FiboAttributeConfig>(value));
            }
        }

        /// <summary>
        /// Gets retry lapses in Fibonacci.
        /// </summary>
        [XmlIgnore]
        public Collection<FiboAttributeConfig> Retries
        {
            // Main is "-1" and Error is "24"; values are strings and are read by name, not
            // position.
            get
            {
                return this.retries;
            }
        }

        /// <summary>
        /// Gets or sets the retry lapses as the XML file holds them. XmlSerializer sets an array
        /// as a whole, so the file's entries replace the defaults instead of being added to them.
        /// </summary>
        [XmlArrayItem("retry", typeof(FiboAttributeConfig))]
        [XmlArray("Retries")]
        public FiboAttributeConfig[] RetriesItems
        {
            get
            {
                return this.retries.ToArray();
            }

            set
            {
                this.retries = new Collection<FiboAttributeConfig>(new List<FiboAttributeConfig>(value));
            }
        }

        /// <summary>
        /// Gets the list of urls that are used in the old type of communication in Fibonacci.
        /// </summary>
        [XmlIgnore]
        public Collection<FiboAttributeConfig> URLSequence
        {
            // Names "1" and "2" give the order in which the URLs are tried.
            get
            {
                return this.urls;
            }
        }

        /// <summary>
        /// Gets or sets the URLs as the XML file holds them. XmlSerializer sets an array
        /// as a whole, so the file's entries replace the defaults instead of being added to them.
        /// </summary>
        [XmlArray("URLSequence")]
        [XmlArrayItem("url", typeof(FiboAttributeConfig))]
        public FiboAttributeConfig[] URLSequenceItems
        {
            get
            {
                return this.urls.ToArray();
            }

            set
            {
                this.urls = new Collection<FiboAttributeConfig>(new List<FiboAttributeConfig>(value));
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
