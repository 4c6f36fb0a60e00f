/*
 * Maps client language codes to CultureInfo. It offers a code-to-culture dictionary, a check for
 * whether a code is supported, the default culture and the culture for a given code.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Infrastructure.Helpers
{
    public interface ISupportedLanguagesHelper
    {
        Dictionary<string, CultureInfo> GaltenixClientLanguageCodeToCultureInfoMap { get; }

        bool IsLanguageSupported(string galtenixLanguageCode);

        CultureInfo GetDefaultCultureInfo();

        CultureInfo GetCultureInfoFor(string galtenixLanguageCode);
    }
}
