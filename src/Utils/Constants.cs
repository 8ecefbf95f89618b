namespace Com.Hp.Evraria.Briberix.Pu.Nfib.Utils
{
    /// <summary>
    /// HPNFibonacti definitions
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Used as the application name in the user interface and is not passed to the sender.
        /// </summary>
        public const string ApplicationName = "HP DesignJet Utility";
        public const string CipFilesFolder = "cipFiles\\";
    }
}
