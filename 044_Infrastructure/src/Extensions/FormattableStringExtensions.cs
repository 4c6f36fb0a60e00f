/*
 * Reads a FormattableString that also implements ILangConstant by its LangConstant, and any other
 * by its formatted text.
 */
using Languages;
using System;

namespace Infrastructure.Extensions {
    public static class FormattableStringExtensions {
        public static bool IsLangConstant(this FormattableString me) {
            return me is ILangConstant;
        }
        public static string GetLangConstantOrStringValue(this FormattableString me) {
            var constant = me as ILangConstant;
            if (constant != null) {
                return constant.LangConstant;
            }

            // A null input returns null.
            return me?.ToString();
        }

        public static bool IsNullOrEmpty(this FormattableString me) {
            // A null input counts as empty.
            return string.IsNullOrEmpty(me?.ToString());
        }
    }
}
