namespace Com.Hp.Evraria.Briberix.Pu.Nfib.Helper
{
    /// <summary>
    /// Available helper type
    /// </summary>
    public enum FiboHelperType
    {
        /// <summary>
        /// Helper variants that match the two device configuration types.
        /// </summary>
        LEDM,
        XDM
    }
}
