using System;
using System.Collections.Generic;
using System.Globalization;

namespace Infrastructure.Helpers
{
    /// <summary>
    /// The languages the client offers, by its own language codes (the VO start's list: "no", "sv" and
    /// "dk" for the Scandinavian ones, "en" for en-US, the others by culture name); the settings menu
    /// lists them, the plug-ins spell check in the default one.
    /// </summary>
    public class SupportedLanguagesHelper : ISupportedLanguagesHelper
    {
        private const string DefaultLanguageCode = "en";

        public Dictionary<string, CultureInfo> GaltenixClientLanguageCodeToCultureInfoMap { get; } =
            new Dictionary<string, CultureInfo>(StringComparer.OrdinalIgnoreCase)
            {
                ["no"] = new CultureInfo("nb-NO"), ["sv"] = new CultureInfo("sv-SE"), ["dk"] = new CultureInfo("da-DK"),
                ["en"] = new CultureInfo("en-US"), ["en-GB"] = new CultureInfo("en-GB"), ["en-AU"] = new CultureInfo("en-AU"),
                ["nl"] = new CultureInfo("nl-NL"), ["de"] = new CultureInfo("de-DE"), ["fr-FR"] = new CultureInfo("fr-FR"),
                ["fr-BE"] = new CultureInfo("fr-BE"), ["fr-CA"] = new CultureInfo("fr-CA"), ["fr-LU"] = new CultureInfo("fr-LU"),
                ["fr-CH"] = new CultureInfo("fr-CH"), ["fr-MC"] = new CultureInfo("fr-MC"), ["es-ES"] = new CultureInfo("es-ES"),
                ["es-MX"] = new CultureInfo("es-MX"), ["ja-JP"] = new CultureInfo("ja-JP"), ["zh-CN"] = new CultureInfo("zh-CN"),
                ["zh-HK"] = new CultureInfo("zh-HK"),
            };

        public bool IsLanguageSupported(string galtenixLanguageCode) => GaltenixClientLanguageCodeToCultureInfoMap.ContainsKey(galtenixLanguageCode);

        /// <summary>
        /// The UI culture's language when the client offers it (by culture name, else by its two-letter name
        /// as the client codes it), else en-US.
        /// </summary>
        public CultureInfo GetDefaultCultureInfo()
        {
            var culture = CultureInfo.CurrentUICulture;
            var code = IsLanguageSupported(culture.Name) ? culture.Name : CodeOf(culture.TwoLetterISOLanguageName);
            return GetCultureInfoFor(IsLanguageSupported(code) ? code : DefaultLanguageCode);
        }

        public CultureInfo GetCultureInfoFor(string galtenixLanguageCode) => GaltenixClientLanguageCodeToCultureInfoMap[galtenixLanguageCode];

        private static string CodeOf(string twoLetterName) =>
            twoLetterName == "nb" || twoLetterName == "nn" ? "no" : twoLetterName == "se" ? "sv" : twoLetterName == "da" ? "dk" : twoLetterName;
    }
}
