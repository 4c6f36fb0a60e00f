/*
 * A lazy key that also carries arguments. Translation and string.Format both run at ToString time
 * through Language.GetLang, using the current culture and ignoring formatProvider. Arguments are
 * fixed at construction: IFormattable values and simple types are kept as they are, and other
 * objects are turned into text at once, so later changes to them are not seen.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;

namespace Languages
{
    [DebuggerDisplay("Lang={langConstant}, Args=({ArgsToString})")]
    class LanguageKeyWithArgs : LanguageKey
    {
        private readonly object[] args;

        internal LanguageKeyWithArgs(string langConstant, object[] args) : base(langConstant)
        {
            ValidationExtensions.ThrowIfNull(args, nameof(args));
            this.args = args
                .Select(ConvertArgToStringIfNecessary)
                .ToArray();
        }

        /// <summary>
        /// Feeds the DebuggerDisplay text; the invariant culture keeps the debugger view the same
        /// on every thread.
        /// </summary>
        private string ArgsToString =>
            string.Join(", ", args.Select(arg => string.Format(CultureInfo.InvariantCulture, "{0}", arg)));

        public override object[] GetArguments() =>
            args;

        public override int ArgumentCount =>
            args.Length;

        public override object GetArgument(int index) =>
            args[index];

        public override string ToString(IFormatProvider formatProvider) =>
            Language.GetLang(langConstant, args);

        /// <summary>
        /// For example, a List&lt;int&gt; argument becomes its ToString text here, while an int or
        /// a DateTime stays a live value that string.Format can format with a format specifier.
        /// </summary>
        private static object ConvertArgToStringIfNecessary(object arg)
        {
            if (arg == null)
            {
                return null;
            }

            switch (arg)
            {
                case IFormattable formattable:
                    return formattable;
            }

            if (!arg.GetType().IsSimpleType())
            {
                return arg.ToString();
            }

            return arg;
        }
    }
}
