namespace Com.Hp.Evraria.Briberix.Pu.Nfib.Configurator
{
    /// <summary>
    ///  Types of configurations for the Fibonacci modules (Sender and Scheduler)
    /// </summary>
    public enum FiboModule
    {
        /// <summary>
        /// Types Configuration
        /// </summary>
        Sender,
        /// <summary>
        /// Scheduler, Business and UUID pick the configuration section that each configurator
        /// loads.
        /// </summary>
        Scheduler,
        Business,
        UUID
    }

    /// <summary>
    ///  File type for the configurators
    /// </summary>
    public enum FiboFormatFile
    {
        /// <summary>
        /// File formats a configurator can load; the sender always asks for Xml.
        /// </summary>
        Txt,
        Xml,
        Json
    }

    /// <summary>
    ///  Request type for the configurators
    /// </summary>
    public enum ConfigRequest
    {
        Whitelist,
        Configuration
    }
}
