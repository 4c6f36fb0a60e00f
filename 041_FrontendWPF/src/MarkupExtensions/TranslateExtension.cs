/*
 * XAML markup extension that turns a language key into its text through Language.GetLang,
 * optionally wrapped in Prefix and Suffix.
 */
using System;
using System.Windows.Markup;

using Languages;

namespace Frontend.WPF.MarkupExtensions {
    [MarkupExtensionReturnType(typeof(string))]
    public class TranslateExtension : MarkupExtension {

        const string NOT_FOUND_ERROR = "#StringNotFound#";

        public string Suffix { private get; set; }
        public string Prefix { private get; set; }
        readonly string key;

        public TranslateExtension(string key) {
            this.key = key;
        }
        public override object ProvideValue(IServiceProvider serviceProvider) {
            // An empty key or a key with no translation yields the #StringNotFound# marker,
            // without Prefix or Suffix.
            if (string.IsNullOrEmpty(key)) {
                return NOT_FOUND_ERROR;
            }
            string result = Language.GetLang(key);
            if (result == null)
                return NOT_FOUND_ERROR;
            // An unset Prefix or Suffix counts as empty; Prefix "(" and Suffix ")" around "Save"
            // give "(Save)".
            return (Prefix ?? String.Empty) + result + (Suffix ?? string.Empty);
        }
    }
}
