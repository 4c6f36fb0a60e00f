/*
 * A FormattableString with no arguments, built around a key that must not be null. Every read of
 * Format and every ToString call resolves the key again through Language, so the text follows the
 * provider current at that moment. The formatProvider passed to ToString is ignored.
 */
using System;
using System.Diagnostics;

namespace Languages
{
    [DebuggerDisplay("Lang={langConstant}, Args=()")]
    class LanguageKey :
        FormattableString,
        ILangConstant
    {
        protected string langConstant;

        internal LanguageKey(string langConstant)
        {
            ValidationExtensions.ThrowIfNull(langConstant, nameof(langConstant));
            this.langConstant = langConstant;
        }

        public override string Format =>
            Language.GetLang(langConstant);

        public override object[] GetArguments() =>
            Empty;

        public override int ArgumentCount =>
            0;

        public string LangConstant =>
            langConstant;

        /// <summary>
        /// Every index is out of range, because there are no arguments.
        /// </summary>
        public override object GetArgument(int index) =>
            throw new ArgumentOutOfRangeException(nameof(index));

        static readonly object[] Empty = { };

        public override string ToString(IFormatProvider formatProvider) =>
            Format;
    }
}
