/*
 * Validator factories; each validator returns an error message or null. NotNull rejects null,
 * empty and whitespace with the localized LANG_NOT_EMPTY text.
 */
using System;
using Languages;

namespace Torvoza.Galtenix.Settings.Model
{
    using Language = Languages.Language;
    public class Validations
    {
        public static Func<string, string> NotNull()
        {
            return
                x => string.IsNullOrWhiteSpace(x) ? Language.GetLang("LANG_NOT_EMPTY") : null;
        }
    }
}
