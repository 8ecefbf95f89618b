namespace Com.Hp.Evraria.Briberix.Pu.Nfib.Data
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Data object to transfer information about the job data to upload (las_download command) to the Server
    /// </summary>
    [DataContract]
    public class FibDataResponse
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FibDataResponse"/> class.
        /// </summary>
        public FibDataResponse()
        {
        }

        /// <summary>
        /// Gets or sets the body file name
        /// </summary>
        [DataMember(Name = "BodyFileName", Order = 1)]
        public string BodyFileName
        {
            // Only the file names and length are carried, not the body.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the length of the body file
        /// </summary>
        [DataMember(Name = "BodyFileLength", Order = 2)]
        public int BodyFileLength
        {
            // An int caps the body length at about 2 GB.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the body md5 control data
        /// </summary>
        [DataMember(Name = "Body-MD5", Order = 3)]
        public string BodyMD5
        {
            // The name "Body-MD5" has a hyphen, unlike the property name.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the headers file name
        /// </summary>
        [DataMember(Name = "HeadersFileName", Order = 4)]
        public string HeadersFileName
        {
            get;
            set;
        }
    }
}
