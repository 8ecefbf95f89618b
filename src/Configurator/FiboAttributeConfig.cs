namespace Com.Hp.Evraria.Briberix.Pu.Nfib.Configurator
{
    using System.Xml.Serialization;

    /// <summary>
    /// A class to manage some values into Fibonacci configuration
    /// </summary>
    public class FiboAttributeConfig
    {
        /// <summary>
        /// Store the name.
        /// </summary>
        [XmlIgnore]
        private string name = string.Empty;

        /// <summary>
        /// Store the value of the header.
        /// </summary>
        [XmlIgnore]
        private string valueHeader = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="FiboAttributeConfig" /> class.
        /// </summary>
        public FiboAttributeConfig()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FiboAttributeConfig" /> class.
        /// </summary>
        /// <param name="name">the name.</param>
        /// <param name="valueHeader">the value of the header</param>
        public FiboAttributeConfig(string name, string valueHeader)
        {
            // Both values are stored as given; null is not replaced by the empty-string default.
            this.name = name;
            this.valueHeader = valueHeader;
        }

        /// <summary>
        /// Gets or sets the name of the header.
        /// </summary>
        [XmlAttribute("name")]
        public string Name
        {
            // Written as an XML attribute, so a list entry serializes as one element with name and
            // value attributes.
            get
            {
                return this.name;
            }

            set
            {
                this.name = value;
            }
        }

        /// <summary>
        /// Gets or sets the value of the header.
        /// </summary>
        [XmlAttribute("value")]
        public string ValueHeader
        {
            // Always a string, even for numeric settings such as minutes or retry counts; readers
            // convert it.
            get
            {
                return this.valueHeader;
            }

            set
            {
                this.valueHeader = value;
            }
        }
    }
}
