namespace Com.Hp.Evraria.Briberix.Pu.Nfib.Data
{
    #pragma warning disable 419
    /// <summary>
    /// Result codes of the Fibonacci operations
    /// </summary>
    public enum HPFiboError
    {
        /// <summary>
        /// Unknown is the starting value; SendWCF treats every value except Success as failure.
        /// </summary>
        Unknown,
        Success,
        FileNotFound,
        InvalidOperation,
        CommunicationError,
        ServerError
    }
}
