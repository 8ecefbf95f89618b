namespace Com.Hp.Evraria.Briberix.Pu.Nfib.Configurator
{
    using System.Xml.Serialization;

    /// <summary>
    /// A class to manage the business configuration information.
    /// </summary>
    public class NFiboConfiguratorInfoItemBusiness
    {
        /// <summary>
        /// Store the business size.
        /// </summary>
        private string businessSize = "none";

        /// <summary>
        /// Store the business type.
        /// </summary>
        private string businessType = "none";

        /// <summary>
        /// Store the business region.
        /// </summary>
        private string businessRegion = "none";

        /// <summary>
        /// Initializes a new instance of the <see cref="NFiboConfiguratorInfoItemBusiness" /> class.
        /// </summary>
        public NFiboConfiguratorInfoItemBusiness()
        {
        }

        /// <summary>
        /// Gets or sets the business size.
        /// </summary>
        [XmlElement("business_size")]
        public string BusinessSize
        {
            // Defaults to "none", as in the business configurator's default table.
            get
            {
                return this.businessSize;
            }

            set
            {
                this.businessSize = value;
            }
        }

        /// <summary>
        /// Gets or sets the business type.
        /// </summary>
        [XmlElement("business_type")]
        public string BusinessType
        {
            get
            {
                return this.businessType;
            }

            set
            {
                this.businessType = value;
            }
        }

        /// <summary>
        /// Gets or sets the business region.
        /// </summary>
        [XmlElement("business_region")]
        public string BusinessRegion
        {
            get
            {
                return this.businessRegion;
            }

            set
            {
                this.businessRegion = value;
            }
        }
    }
}
