namespace Com.Hp.Evraria.Briberix.Pu.Nfib.Data
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Data object to transfer the white list 
    /// </summary>
    [DataContract]
    [KnownType(typeof(FibWhitelistDefault))]
    public class FibWhitelist
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FibWhitelist"/> class.
        /// </summary>
        public FibWhitelist()
        {
            // Starts as an empty array rather than null, so callers can enumerate it without a
            // null check.
            DataWhitelist = new string[0];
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
            // Text, not DateTime, so no date parsing happens during serialization.
            get;
            set;
        }

        /// <summary>
        /// List of printers in white list.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "It has to return an array of strings instead a collection.")]
        [DataMember(Name = "printers-white-list", Order = 3)]
        public string[] DataWhitelist
        {
            // Order=3 keeps the list last in the serialized output.
            get;
            set;
        }
    }
}
