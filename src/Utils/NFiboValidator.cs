namespace Com.Hp.Evraria.Briberix.Pu.Nfib.Utils
{
    using System;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using log4net;
    using Com.Hp.Evraria.Briberix.Pu.Nfib.Logger;

    /// <summary>
    /// Validator utilities.
    /// </summary>
    public static class NFiboValidator
    {
        /// <summary>
        /// Logger.
        /// </summary>
        private static ILog logger = NFiboLogger.Log4NetLogger;

        /// <summary>
        /// Validating of properties collection absolute values.
        /// </summary>
        private static Dictionary<string, RangeNextSending> rangesCollection = new Dictionary<string, RangeNextSending>()
        {
            { "max-hours-until-next-sending", new RangeNextSending(1, 730, 168) },
            { "max-jobs-until-next-sending", new RangeNextSending(1, 20, null) },
            { "max-events-until-next-sending", new RangeNextSending(1, 65536, null) },
            { "min-minutes-until-next-sending", new RangeNextSending(15, 60, 60) }
        };

        /// <summary>
        /// Gets default value of NextSending property.
        /// </summary>
        /// <param name="property">Name of the property.</param>
        /// <returns>NextSending class object.</returns>
        public static int? DefaultNextSending(string property)
        {
            // Unknown or empty property names yield null, the same as a property whose range has
            // no default, such as the job and event limits.
            int? rst = null;

            // The empty check comes before the lookup because Dictionary.ContainsKey throws on a
            // null key.
            if (!string.IsNullOrEmpty(property) && rangesCollection.ContainsKey(property))
            {
                rst = rangesCollection[property].DefaultValue;
            }

            return rst;
        }

        /// <summary>
        /// Validate the n seconds until next sending.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="value">The value.</param>
        /// <returns>NextSending class object.</returns>
        public static int? ValidateNextSending(string property, int? value)
        {
            // Starts at 0 rather than null, so an unknown or empty property name returns 0
            // whatever value was passed.
            int? rst = 0;

            if (!string.IsNullOrEmpty(property) && rangesCollection.ContainsKey(property))
            {
                // out of range minimum
                if ((value < rangesCollection[property].MinimumValue) && (value != null))
                {
                    // Comparisons with a null int? are false, so only a non-null value below the
                    // inclusive minimum gets here; for example, 5 for min-minutes becomes 15.
                    rst = rangesCollection[property].MinimumValue;
                    logger.Warn(property + "clamped from " + value + " to " + rst + ".");
                }

                // out of range maximum
                else if ((value > rangesCollection[property].MaximumValue) && (value != null))
                {
                    // A value above the inclusive maximum is capped; for example, 1000 for
                    // max-hours becomes 730 and a warning is logged.
                    rst = rangesCollection[property].MaximumValue;
                    logger.Warn(property + "clamped from " + value + " to " + rst + ".");
                }
                else
                {
                    // Null and in-range values pass through unchanged, so a null limit is kept as
                    // null and never clamped.
                    rst = value;
                }
            }

            return rst;
        }

        /// <summary>
        /// Returns a new list holding only the accepted URLs; any validator kind other than the two
        /// handled gives an empty list.
        /// </summary>
        public static IList<string> ValidateUrls(
                HPUrlValidator urlValidator, IList<string> urls)
        {
            IList<string> rst = new List<string>();

            switch (urlValidator)
            {
                case HPUrlValidator.HttpSources:
                    rst = ValidateHttpSources(urls);
                    break;
                case HPUrlValidator.HttpDestinations:
                    // In debug mode the destination list is returned as given, without any domain
                    // filtering.
                    rst = NFiboDebug.IsDebug ? urls : ValidateHttpDestinations(urls);
                    break;
                default:
                    break;
            }

            return rst;
        }

        private static IList<string> ValidateHttpSources(IList<string> urls)
        {
            IList<string> rst = new List<string>();
            // Only http or https URLs whose host is exactly localhost and that have a path after
            // it are accepted; anything else is logged and dropped.
            string strPattern = "^http(s)?\\:\\/\\/localhost\\/.*$";
            foreach (String item in urls)
            {
                Match patternMatch = Regex.Match(item, strPattern);
                if (patternMatch.Success)
                {
                    rst.Add(RemoveHostname(item));
                }
                else
                {
                    logger.Warn("Source URI using domain other than \"localhost\" ignored (" + item + ")");
                }
            }

            return rst;
        }

        private static IList<string> ValidateHttpDestinations(IList<string> urls)
        {
            IList<string> rst = new List<string>();
            // The host, made of host name characters only, must be a subdomain of one of the two
            // listed domains and be followed by a path; the bare domain without a subdomain does
            // not match.
            string strPattern = "^http(s)?\\:\\/\\/[a-zA-Z0-9\\-\\.]+\\.(vendor\\.example|partner\\.example)\\/.*$";
            foreach (String item in urls)
            {
                Match patternMatch = Regex.Match(item, strPattern);
                if (patternMatch.Success)
                {
                    rst.Add(item);
                }
                else
                {
                    logger.Warn("Destination URI using domain other than \"vendor.example\" and \"partner.example\" ignored (" + item + ")");
                }
            }

            return rst;
        }

        private static string RemoveHostname(string url)
        {
            return url.Substring(url.IndexOf('/', 8));
        }

        /// <summary>
        /// RangeNextSending class definition
        /// </summary>
        internal class RangeNextSending
        {
            /// <summary>
            /// Minimum acceptable value.
            /// </summary>
            private int minimumValue;

            /// <summary>
            /// Maximum acceptable value.
            /// </summary>
            private int maximumValue;

            /// <summary>
            /// Default value.
            /// </summary>
            private int? defaultValue;

            /// <summary>
            /// Range of the next sending.
            /// </summary>
            /// <param name="minimumValue">Minimum acceptable value.</param>
            /// <param name="maximumValue">Maximum acceptable value.</param>
            /// <param name="defaultValue">Default value.</param>
            public RangeNextSending(int minimumValue, int maximumValue, int? defaultValue)
            {
                this.minimumValue = minimumValue;
                this.maximumValue = maximumValue;
                this.defaultValue = defaultValue;
            }

            /// <summary>
            /// Gets minimum value inclusive.
            /// </summary>
            public int MinimumValue
            {
                get { return minimumValue; }
            }

            /// <summary>
            /// Gets maximum value inclusive.
            /// </summary>
            public int MaximumValue
            {
                get { return maximumValue; }
            }

            /// <summary>
            /// Gets default value. Can be null.
            /// </summary>
            public int? DefaultValue
            {
                get { return defaultValue; }
            }
        }
    }
}
