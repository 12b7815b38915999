using System;
using System.Text.RegularExpressions;

namespace ValneRio.Core.NetStandard.Utils
{
    public static class Extensions
    {
        private static readonly Regex EmailRegex = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$", RegexOptions.Compiled);

        /// <summary>
        /// True for text shaped like name@domain.tld, with no spaces.
        /// </summary>
        public static bool EmailCheck(this string email)
        {
            return !string.IsNullOrWhiteSpace(email) && EmailRegex.IsMatch(email.Trim());
        }

        /// <summary>
        /// Centimetres in feet and inches, rounded to the inch: 170 gives 5' 7".
        /// </summary>
        public static string ToFeetInches(this int centimetres)
        {
            var totalInches = (int)Math.Round(centimetres / 2.54);
            return $"{totalInches / 12}' {totalInches % 12}\"";
        }
    }
}
