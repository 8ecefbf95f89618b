namespace Com.Hp.Evraria.Briberix.Pu.Nfib.Configurator
{
    using System.Xml.Serialization;

    /// <summary>
    /// A class to manage the UUID configuration information.
    /// </summary>
    public class NFiboConfiguratorInfoItemUUID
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
        /// Store the value of the UUID that identify a PageExceed.
        /// </summary>
        private string valueUUID = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="NFiboConfiguratorInfoItemUUID" /> class.
        /// </summary>
        public NFiboConfiguratorInfoItemUUID()
        {
        }

        /// <summary>
        /// Gets or sets the current version of the configuration.
        /// </summary>
        [XmlElement("version")]
        public int Version
        {
            // Starts at 1, below LastVersion (2), so a freshly built item counts as out of date
            // until CheckNewVersionFile raises it.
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
        /// Gets or sets the UUID that identify a PageExceed
        /// </summary>
        [XmlElement("PrinterUtilityUUID")]
        public string ValueUUID
        {
            // Empty until CheckNewVersionFile assigns a new GUID during an upgrade.
            get
            {
                return this.valueUUID;
            }
            
            set
            {
                this.valueUUID = value;
            }
        }

        /// <summary>
        /// Gets the last current version.
        /// </summary>
        public int LastVersion
        {
            // Read-only and not serialized as an element, so it always reflects the code, never
            // the file.
            get
            {
                return this.lastVersion;
            }
        }
    }
}
