namespace Com.Hp.Evraria.Briberix.Pu.Nfib.Data
{
    using System.Collections.Generic;
    using Com.Hp.Evraria.Briberix.Pu.Nfib.Utils;
    using System.Runtime.Serialization;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// DataSender:
    ///     Generic configurator for Fibonacci.
    ///     This class must me used like default to get the right configuration for spefic
    ///     languange.
    /// </summary>
    [DataContract]
    public class DataSenderConf
    {
        /// <summary>
        /// Http urls sources list.
        /// </summary>
        private List<string> httpSources;

        /// <summary>
        /// Http urls destinations list.
        /// </summary>
        private List<string> httpDestinations;

        /// <summary>
        /// List of minimum DOM to hash.
        /// </summary>
        private List<string> anonymousModeHashElements;

        /// <summary>
        /// List of minimum DOM to remove.
        /// </summary>
        private List<string> anonymousModeRemoveElements;

        /// <summary>
        /// List of Extended DOM to hash.
        /// </summary>
        private List<string> piiModeHashElements;

        /// <summary>
        /// List of Extended DOM to remove.
        /// </summary>
        private List<string> piiModeRemoveElements;

        /// <summary>
        /// List of Full DOM to hash.
        /// </summary>
        private List<string> ppuModeHashElements;

        /// <summary>
        /// List of Full DOM to remove.
        /// </summary>
        private List<string> ppuModeRemoveElements;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataSenderConf"/> class.
        /// </summary>
        public DataSenderConf()
        {
            // All lists start empty so that the getters never return null, even when a serialized
            // payload leaves members out.
            httpSources = new List<string>();
            httpDestinations = new List<string>();
            anonymousModeHashElements = new List<string>();
            anonymousModeRemoveElements = new List<string>();
            piiModeHashElements = new List<string>();
            piiModeRemoveElements = new List<string>();
            ppuModeHashElements = new List<string>();
            ppuModeRemoveElements = new List<string>();
        }

        /// <summary>
        /// Gets or sets http sources urls list.
        /// </summary>
        [DataMember(Name = "http-sources", Order = 1)]
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "It is necessary for load the harcoded information.")]
        public IList<string> HttpSources
        {
            get { return httpSources; }
            // Source URLs are filtered and reduced to local paths while they are assigned, so the
            // getter only ever returns URLs that passed validation.
            set { httpSources = new List<string>(NFiboValidator.ValidateUrls(HPUrlValidator.HttpSources, value)); }
        }

        /// <summary>
        /// Gets or sets http destinations urls list.
        /// </summary>
        [DataMember(Name = "http-destinations", Order = 2)]
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "It is necessary for load the harcoded information.")]
        public IList<string> HttpDestinations
        {
            get { return httpDestinations; }
            // Destinations are filtered while they are assigned, except in debug mode. Rejected
            // entries are dropped silently apart from a warning.
            set { httpDestinations = new List<string>(NFiboValidator.ValidateUrls(HPUrlValidator.HttpDestinations, value)); }
        }

        /// <summary>
        /// Gets or sets data sender description.
        /// </summary>
        [DataMember(Name = "description", Order = 3)]
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets minimum DOM to hash.
        /// In the current designed in order to stay compatible with firmware only
        /// shoul be DOM combined.
        /// </summary>
        [DataMember(Name = "anonymous-mode-hash-elements", Order = 4)]
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "It is necessary for load the harcoded information.")]
        public IList<string> AnonymousModeHashElements
        {
            get { return anonymousModeHashElements; }
            // The incoming list is copied, so later changes to the caller's list do not affect
            // this configuration. A null value throws ArgumentNullException.
            set { anonymousModeHashElements = new List<string>(value); }
        }

        /// <summary>
        /// Gets or sets minimum DOM to remove.
        /// In the current designed in order to stay compatible with firmware only
        /// shoul be DOM  combined.
        /// </summary>
        [DataMember(Name = "anonymous-mode-remove-elements", Order = 5)]
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "It is necessary for load the harcoded information.")]
        public IList<string> AnonymousModeRemoveElements
        {
            get { return anonymousModeRemoveElements; }
            // Copied for the same reason as the hash list; null throws.
            set { anonymousModeRemoveElements = new List<string>(value); }
        }

        /// <summary>
        /// Gets or sets Extended DOM to hash.
        /// </summary>
        [DataMember(Name = "PII-mode-hash-elements", Order = 6)]
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "It is necessary for load the harcoded information.")]
        public IList<string> PIIModeHashElements
        {
            get { return piiModeHashElements; }
            // Copy on set, so later changes to the caller's list do not leak in; null throws.
            set { piiModeHashElements = new List<string>(value); }
        }

        /// <summary>
        /// Gets or sets Extended DOM to remove.
        /// </summary>
        [DataMember(Name = "PII-mode-remove-elements", Order = 7)]
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "It is necessary for load the harcoded information.")]
        public IList<string> PIIModeRemoveElements
        {
            get { return piiModeRemoveElements; }
            // Copy on set, so later changes to the caller's list do not leak in; null throws.
            set { piiModeRemoveElements = new List<string>(value); }
        }

        /// <summary>
        /// Gets or sets Full DOM to hash.
        /// If list is empty meas that dont must be hashed any DOM element.
        /// </summary>
        [DataMember(Name = "PPU-mode-hash-elements", Order = 8)]
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "It is necessary for load the harcoded information.")]
        public IList<string> PPUModeHashElements
        {
            get { return ppuModeHashElements; }
            // Copy on set; an empty list means nothing is hashed in this mode.
            set { ppuModeHashElements = new List<string>(value); }
        }

        /// <summary>
        /// Gets or sets Full DOM to remove.
        /// If list is empty meas that dont must be removed any DOM element.
        /// </summary>
        [DataMember(Name = "PPU-mode-remove-elements", Order = 9)]
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "It is necessary for load the harcoded information.")]
        public IList<string> PPUModeRemoveElements
        {
            get { return ppuModeRemoveElements; }
            // Copy on set; an empty list means nothing is removed in this mode.
            set { ppuModeRemoveElements = new List<string>(value); }
        }
    }
}
