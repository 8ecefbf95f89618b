namespace Com.Hp.Evraria.Briberix.Pu.Nfib.Utils
{
    /// <summary>
    /// HPNFibonacti definitions
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Application name under which the server caches and the debug folder are kept in AppData.
        /// </summary>
        public const string ApplicationName = "HP DesignJet Utility";

        /// <summary>
        /// Folder of the server caches inside the application's data folder.
        /// </summary>
        public const string CipFilesFolder = "cipFiles\\";
    }
}
