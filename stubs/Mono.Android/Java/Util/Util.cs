// Stand-in for Java.Util's Locale (country names from .NET's region data) and Java.Util.Logging (imported by the app only).
using System;
using System.Globalization;
using System.Linq;

namespace Java.Util
{
    public sealed partial class Locale : Java.Lang.Object
    {
        public Locale(string language) : this(language, "")
        {
        }

        public Locale(string language, string country)
        {
            Language = (language ?? "").ToLowerInvariant();
            Country = (country ?? "").ToUpperInvariant();
        }

        public string Language { get; }

        public string Country { get; }

        public static string[] GetISOCountries() => CultureInfo.GetCultures(CultureTypes.SpecificCultures)
            .Select(c => { try { return new RegionInfo(c.Name).TwoLetterISORegionName; } catch (ArgumentException) { return null; } })
            .Where(code => code != null && code.Length == 2 && char.IsLetter(code[0]) && char.IsLetter(code[1]))
            .Distinct().OrderBy(code => code, StringComparer.Ordinal).ToArray();

        public string GetDisplayCountry(Locale inLocale)
        {
            if (Country.Length == 0)
            {
                return "";
            }
            try
            {
                var region = new RegionInfo(Country);
                // Any language in inLocale other than "en" is ignored here: RegionInfo.DisplayName
                // follows the .NET localization, whereas Java names the country in inLocale's
                // language.
                return inLocale != null && inLocale.Language == "en" ? region.EnglishName : region.DisplayName;
            }
            catch (ArgumentException)
            {
                return Country;
            }
        }

        public override string ToString() => Country.Length > 0 ? Language + "_" + Country : Language;
    }
}

namespace Java.Util.Logging
{
    public partial class Logger : Java.Lang.Object
    {
    }
}
