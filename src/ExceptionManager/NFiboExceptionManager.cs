namespace Com.Hp.Evraria.Briberix.Pu.Nfib.ExceptionManager
{
    using System;
    using log4net;
    using Com.Hp.Evraria.Briberix.Pu.Nfib.Logger;

    /// <summary>
    /// This class will manage exceptios according to the define architectural design.
    /// </summary>
    public static class NFiboExceptionManager
    {
        /// <summary>
        /// This is NFibo logger.
        /// </summary>
        private static ILog logger = NFiboLogger.Log4NetLogger;

        /// <summary>
        /// This Method will manage an exception.
        /// </summary>
        /// <param name="exception">Exception to manage.</param>
        public static void ManageException(Exception exception)
        {
            // A null exception is ignored without logging anything.
            if (exception != null)
            {
                string message = "More exception info: ";
                message += "\nMessage:'" + exception.Message + "'";
                message += "\nSource:'" + exception.Source + "'";
                message += "\nStackTrace:'" + exception.StackTrace + "'";

                // The exception is logged at Error level, and its details are repeated at Info
                // level so they still show when only Info is enabled.
                logger.Error("An exception has been ocurred", exception);
                logger.Info(message);
            }
        }
    }
}
