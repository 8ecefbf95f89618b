namespace Com.Hp.Evraria.Briberix.Pu.Nfib.Configurator
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// A class to manage the configuration information.
    /// </summary>
    [XmlRootAttribute("NCipCfg", Namespace = "", IsNullable = false)]
    public class NFiboConfiguratorInfo
    {
        /// <summary>
        /// Store the version of the configuration.
        /// </summary>
        private NFiboConfiguratorInfoItemVersion version = new NFiboConfiguratorInfoItemVersion();

        /// <summary>
        /// Store the UUID of the configuration.
        /// </summary>
        private NFiboConfiguratorInfoItemUUID uuid = new NFiboConfiguratorInfoItemUUID();

        /// <summary>
        /// Store the business of the configuration.
        /// </summary>
        private NFiboConfiguratorInfoItemBusiness business = new NFiboConfiguratorInfoItemBusiness();    

        /// <summary>
        /// Store the sender configuration.
        /// </summary>
        private NFiboConfiguratorInfoItemSender sender = new NFiboConfiguratorInfoItemSender();

        /// <summary>
        /// Store the scheduler configuration.
        /// </summary>
        private NFiboConfiguratorInfoItemScheduler scheduler = new NFiboConfiguratorInfoItemScheduler();

        /// <summary>
        /// Initializes a new instance of the <see cref="NFiboConfiguratorInfo" /> class.
        /// </summary>
        public NFiboConfiguratorInfo()
        {
        }

        /// <summary>
        /// Gets or sets the version of the configuration.
        /// </summary>
        [XmlElement("Version")]
        public NFiboConfiguratorInfoItemVersion Version
        {
            // May be null after deserializing a file that lacks the Version element;
            // CheckNewVersionFile allows for that.
            get
            {
                return this.version;
            }

            set
            {
                this.version = value;
            }
        }     

        /// <summary>
        /// Gets or sets the UUID of the configuration.
        /// </summary>
        [XmlElement("UUID")]
        public NFiboConfiguratorInfoItemUUID UUID
        {
            get
            {
                return this.uuid;
            }

            set
            {
                this.uuid = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the business of the configuration.
        /// </summary>
        [XmlElement("Business")]
        public NFiboConfiguratorInfoItemBusiness Business
        {
            get
            {
                return this.business;
            }

            set
            {
                this.business = value;
            }
        }       

        /// <summary>
        /// Gets or sets the sender configuration.
        /// </summary>
        [XmlElement("Sender")]
        public NFiboConfiguratorInfoItemSender Sender
        {
            get
            {
                return this.sender;
            }

            set
            {
                this.sender = value;
            }
        }

        /// <summary>
        /// Gets or sets the scheduler configuration.
        /// </summary>
        [XmlElement("Scheduler")]
        public NFiboConfiguratorInfoItemScheduler Scheduler
        {
            get
            {
                return this.scheduler;
            }

            set
            {
                this.scheduler = value;
            }
        }

        /// <summary>
        /// Create a UUID for the pageexceeds number.
        /// </summary>
        /// <returns>The UUID for the pageexceeds number</returns>
        public static string CreateUUID()
        {
            // A random GUID in the default "D" format, 36 characters with hyphens.
            return Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Check if the current version is updated.
        /// </summary>
        /// <returns>If the current version is updated.</returns>
        public bool CheckNewVersionFile()
        {
            bool res = false;
            // Fresh default instances hold the code's current versions, which the loaded ones are
            // compared with.
            NFiboConfiguratorInfoItemVersion defaultVersion = new NFiboConfiguratorInfoItemVersion();
            NFiboConfiguratorInfoItemUUID defaultUUID = new NFiboConfiguratorInfoItemUUID();
            NFiboConfiguratorInfoItemSender defaultSender = new NFiboConfiguratorInfoItemSender();
            NFiboConfiguratorInfoItemScheduler defaultScheduler = new NFiboConfiguratorInfoItemScheduler();
            // Compares major then minor; for example, stored 2.0 is older than default 2.1, but
            // 3.0 is not and 2.1 is not, so nothing changes.
            if (this.version == null ||
                this.version.MajorVersion < defaultVersion.MajorVersion ||
                (this.version.MajorVersion == defaultVersion.MajorVersion && this.version.MinorVersion < defaultVersion.MinorVersion))
            {
                // The file version is raised first so that a save after this call records the
                // upgrade.
                this.version = defaultVersion;
                
                //// Not exist uuid in the configuration.
                if (this.uuid == null || this.uuid.Version < defaultUUID.LastVersion)
                {
                    // Only a missing or old UUID gets a new GUID; one at the current version is
                    // kept, so the install ID stays the same across upgrades.
                    defaultUUID.Version = defaultUUID.LastVersion;
                    defaultUUID.ValueUUID = CreateUUID();
                    this.uuid = defaultUUID;
                }

                //// Not exist version in the configuration.
                if (this.sender == null || this.sender.Version < defaultSender.LastVersion)
                {
                    // The whole sender is replaced with defaults, discarding settings in the old
                    // file.
                    defaultSender.Version = defaultSender.LastVersion;
                    this.sender = defaultSender;
                }

                //// Not exist version in the configuration.
                if (this.scheduler == null || this.scheduler.Version < defaultScheduler.LastVersion)
                {
                    defaultScheduler.Version = defaultScheduler.LastVersion;
                    // The old scheduler's lapses, retries and URLs are dropped along with its
                    // version.
                    this.scheduler = defaultScheduler;
                }

                // True tells the caller the object changed and ought to be saved again.
                res = true;
            }

            // The business section is never touched here, so its stored values survive upgrades.
            return res;
        }
    }
}
