namespace Com.Hp.Evraria.Briberix.Pu.Nfib.Data
{
    using System.Runtime.Serialization;
    using Com.Hp.Evraria.Briberix.Pu.Nfib.Utils;

    /// <summary>
    /// Class for Next Sending configuration.
    /// </summary>
    [DataContract]
    public class NextSendingConf
    {
        /// <summary>
        /// Metadata about maximum hours until next sending.
        /// </summary>
        private const string MaxHoursMetaData = "max-hours-until-next-sending";

        /// <summary>
        /// Metadata about maximum jobs until next sending.
        /// </summary>
        private const string MaxJobsMetaData = "max-jobs-until-next-sending";

        /// <summary>
        /// Metadata about maximum events until next sending.
        /// </summary>
        private const string MaxEventsMetaData = "max-events-until-next-sending";

        /// <summary>
        /// Metadata about minimum minutes until next sending.
        /// </summary>
        private const string MinMinutesMetaData = "min-minutes-until-next-sending";

        /// <summary>
        /// Maximum number of hours before a data merge is performed, and sent.
        /// </summary>
        private int? maxHours;

        /// <summary>
        /// Maximum number of jobs before a data merge is performed, and sent.
        /// </summary>
        private int? maxJobs;

        /// <summary>
        /// Maximum number of chp events before a data merge is performed, and sent.
        /// </summary>
        private int? maxEvents;

        /// <summary>
        /// Minimum number of minutes that has to exist between one data send operation
        /// and the other.
        /// </summary>
        private int? minMinutes;

        /// <summary>
        /// Gets or sets minimum number of hours between merge and send data process.
        /// </summary>
        [DataMember(Name = MaxHoursMetaData, Order = 1)]
        public int? MaxHours
        {
            // Every set goes through the range check, so a value outside 1 to 730 is clamped
            // rather than rejected.
            get { return maxHours; }
            set { maxHours = NFiboValidator.ValidateNextSending(MaxHoursMetaData, value); }
        }

        /// <summary>
        /// Gets or sets minimum number of jobs between merge and send data process.
        /// </summary>
        [DataMember(Name = MaxJobsMetaData, Order = 2)]
        public int? MaxJobs
        {
            get { return maxJobs; }
            // A null limit stays null; values outside 1 to 20 are clamped.
            set { maxJobs = NFiboValidator.ValidateNextSending(MaxJobsMetaData, value); }
        }

        /// <summary>
        /// Gets or sets minimum number of chp events between merge and send data process.
        /// In printer design this is filled by chp listener.
        /// </summary>
        [DataMember(Name = MaxEventsMetaData, Order = 3)]
        public int? MaxEvents
        {
            get { return maxEvents; }
            // A null limit stays null; values outside 1 to 65536 are clamped.
            set { maxEvents = NFiboValidator.ValidateNextSending(MaxEventsMetaData, value); }
        }

        /// <summary>
        /// Gets or sets minimum number of minutes between merge and send data process.
        /// </summary>
        [DataMember(Name = MinMinutesMetaData, Order = 4)]
        public int? MinMinutes
        {
            get { return minMinutes; }
            // Values outside 15 to 60 are clamped; for example, 5 is stored as 15.
            set { minMinutes = NFiboValidator.ValidateNextSending(MinMinutesMetaData, value); }
        }

        /// <summary>
        /// OnDeserializing method for NextSending.
        /// </summary>
        /// <param name="context">StreamingContext info.</param>
        [OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
            // Do some initializtion
            maxHours = NFiboValidator.DefaultNextSending(MaxHoursMetaData);
            // DataContract deserialization does not run constructors, so members missing from the
            // payload keep these defaults. The fields are set directly here to avoid the
            // validating setters.
            maxJobs = NFiboValidator.DefaultNextSending(MaxJobsMetaData);
            maxEvents = NFiboValidator.DefaultNextSending(MaxEventsMetaData);
            minMinutes = NFiboValidator.DefaultNextSending(MinMinutesMetaData);
        }
    }
}
