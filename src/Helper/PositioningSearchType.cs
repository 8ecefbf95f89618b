namespace Com.Hp.Evraria.Briberix.Pu.Nfib.Helper
{
    /// <summary>
    /// Available initiate and finalize helper type
    /// </summary>
    public enum PositioningSearchType
    {
        /// <summary>
        /// Undefined is the default value of a variable of this type.
        /// </summary>
        Undefined,
        Initiate,
        Finalize
    }
}
