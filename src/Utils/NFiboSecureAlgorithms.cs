namespace Com.Hp.Evraria.Briberix.Pu.Nfib.Utils
{
    using System;
    using System.Security.Cryptography;
    using System.Text;

    /// <summary>
    /// Class which manage different algorithms to secure data.
    /// </summary>
    public static class NFiboSecureAlgorithms
    {
        /// <summary>
        /// Method which converts an string into a MD5 hash.
        /// </summary>
        /// <param name="input">string to convert to MD5 hash.</param>
        /// <returns>Hash genearated from input string.</returns>
        public static string ConvertStringToMD5Hash(string input)
        {
            // Hashes the UTF-8 bytes of the input and returns 32 lowercase hex characters. A null
            // input is not handled here.
            using (var md5Hash = MD5.Create())
            {
                byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));

                var sb = new StringBuilder();
                for (int i = 0; i < data.Length; i++)
                {
                    // "x2" with the invariant culture gives two lowercase hex digits per byte, so
                    // the result does not depend on the machine culture.
                    sb.Append(data[i].ToString("x2", System.Globalization.CultureInfo.InvariantCulture));
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// Method which converts an array of bytes into a MD5 hash.
        /// </summary>
        /// <param name="input">bytes array to convert to MD5 hash.</param>
        /// <returns>Hash generated from input bytes, empty if there are none.</returns>
        public static string ConvertBytesArrayToMD5Hash(byte[] input)
        {
            // A null or empty array returns an empty string, not the MD5 of zero bytes.
            string hashAsString = string.Empty;

            if (input != null && input.Length > 0)
            {
                using (var md5Hash = MD5.Create())
                {

                    byte[] data = md5Hash.ComputeHash(input, 0, input.Length);

                    var sb = new StringBuilder();
                    for (int i = 0; i < data.Length; i++)
                    {
                        sb.Append(data[i].ToString("x2", System.Globalization.CultureInfo.InvariantCulture));
                    }

                    hashAsString = sb.ToString();
                }
            }

            return hashAsString;
        }

        /// <summary>
        /// Method to verify if a given MD5 hash it equals to a string.
        /// </summary>
        /// <param name="input">string which be converted in MD5 hash and compared.</param>
        /// <param name="hash">MD5 hash to compare with string.</param>
        /// <returns>true if MD5 hash is the hash of string false otherwise.</returns>
        public static bool VerifyMD5Hash(string input, string hash)
        {
            bool result = false;

            string hashOfInput = ConvertStringToMD5Hash(input);

            StringComparer comparer = StringComparer.OrdinalIgnoreCase;

            // The comparison ignores case, so an uppercase hex hash still matches the lowercase
            // output.
            if (comparer.Compare(hashOfInput, hash) == 0)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Method which converts an string into a SHA1 hash.
        /// </summary>
        /// <param name="input">string to convert to SHA1 hash.</param>
        /// <returns>Hash genearated from input string.</returns>
        public static string ConvertToSHAHash(string input)
        {
            // Null is hashed as an empty string, and surrounding whitespace is trimmed, so "  a "
            // and "a" give the same 40-character hex SHA1.
            using (SHA1 shaM = SHA1.Create())
            {
                string value = string.Empty;
                if (input != null)
                {
                    value = input.Trim();
                }

                // ASCII encoding turns every non-ASCII character into '?', so different non-ASCII
                // inputs of the same length can hash identically.
                ASCIIEncoding encoder = new ASCIIEncoding();
                StringBuilder builder = new StringBuilder();
                byte[] combined = shaM.ComputeHash(encoder.GetBytes(value));
                for (int cont = 0; cont < combined.Length; cont++)
                {
                    builder.AppendFormat("{0:x2}", combined[cont]);
                }

                return builder.ToString();
            }
        }
    }
}
