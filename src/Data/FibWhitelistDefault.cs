namespace Com.Hp.Evraria.Briberix.Pu.Nfib.Data
{
    using System;
    using System.Globalization;

    /// <summary>
    /// Data object to transfer the white list informacion
    /// </summary>
    public class FibWhitelistDefault : FibWhitelist
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FibWhitelistDefault"/> class.
        /// </summary>
        public FibWhitelistDefault()
        {
            // The date is the time at construction, not a time from any server.
            FibCoreVersion = "1.2";
            // The "u" format ends in 'Z', so the stamp is taken in UTC.
            ServerTimestamp = DateTime.UtcNow.ToString("u", CultureInfo.InvariantCulture);
            // Entries ending in '*' appear to be prefix patterns; "HP Designjet T120" has no '*'
            // and so would match only that exact name.
            DataWhitelist = new string[] 
            {
                "HP Designjet D5800*",
                "HP Designjet T1100*",
                "HP Designjet T1120*",
                "HP Designjet T1200*",
                "HP Designjet T120",
                "HP Designjet T520*",
                "HP Designjet T610*",
                "HP Designjet T620*",
                "HP Designjet T7100*",
                "HP Designjet T7200*",
                "HP Designjet T770*",
                "HP Designjet Z2100*",
                "HP Designjet Z3100*",
                "HP Designjet Z3200*",
                "HP Designjet Z5200*",
                "HP Designjet Z6100*",
                "HP Designjet Z6200*",
                "HP Designjet Z6600*",
                "HP Designjet Z6800*"
            };
        }
    }
}
