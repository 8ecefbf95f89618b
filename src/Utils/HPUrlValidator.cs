using System.Diagnostics.CodeAnalysis;

namespace Com.Hp.Evraria.Briberix.Pu.Nfib.Utils
{
    /// <summary>
    /// Available kinds of urls to validate
    /// </summary>
    public enum HPUrlValidator
    {
        /// <summary>
        /// Selects which list of allowed URLs a check is run against.
        /// </summary>
        HttpSources,
        HttpDestinations
    }
}
