namespace Com.Hp.Evraria.Briberix.Pu.Nfib.Data
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.Serialization;

    /// <summary>
    /// Data object to transfer the send configuration
    /// </summary>
    [DataContract]
    [KnownType(typeof(FibConfigurationDefaultLEDM))]
    [KnownType(typeof(FibConfigurationDefaultXDM))]
    [KnownType(typeof(FibConfigurationDefaultLEDMMock))]
    [KnownType(typeof(FibConfigurationDefaultXDMMock))]
    public class FibConfiguration
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FibConfiguration"/> class.
        /// </summary>
        public FibConfiguration()
        {
            // Starts as an empty list so subclasses and callers can add senders without a null
            // check.
            DataSenders = new List<DataSenderConf>();
        }

        /// <summary>
        /// Gets or sets the version information.
        /// </summary>
        [DataMember(Name = "fibonacci-core-version", Order = 1)]
        public string FibCoreVersion
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the timestamp information.
        /// </summary>
        [DataMember(Name = "server-datetime-stamp", Order = 2)]
        public string ServerTimestamp
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the information to send data configurations.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "It is necessary for load the harcoded information.")]
        [DataMember(Name = "data-senders", Order = 3)]
        public IList<DataSenderConf> DataSenders
        {
            // Settable so that subclasses can replace the list with their own senders.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the information of the time of next sending.
        /// </summary>
        [DataMember(Name = "next-sending", Order = 4)]
        public NextSendingConf NextSending
        {
            // Null until a subclass or deserialization sets it.
            get;
            set;
        }
    }
}
