namespace Com.Hp.Evraria.Briberix.Pu.Nfib.Logger
{
    using log4net;

    /// <summary>
    /// It represents NFibo Logger.
    /// </summary>
    public static class NFiboLogger
    {
        /// <summary>
        /// Name of the Logger.
        /// </summary>
        private const string LoggerName = "NFibonacci";

        /// <summary>
        /// Gets NFibo log4net object.
        /// </summary>
        public static ILog Log4NetLogger
        {
            get
            {
                // Every call asks LogManager for the logger by name; log4net returns the same
                // named logger each time.
                return LogManager.GetLogger(LoggerName);
            }
        }
    }
}
