/*
 * Wraps the platform spell checker through COM: each static call makes a new factory from a fixed
 * class id, and an instance keeps one checker made for its language tag. Check and Suggestions
 * walk the platform's enumerators to their end, copy each item into a managed list, and release
 * the COM objects they received before returning. The static checks catch every exception and
 * answer false, so callers can test support before constructing an instance, whose constructor
 * catches nothing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Frontend.Infrastructure.Spellchecking {
    /// <summary>
    /// The platform spell checker (the Windows spell checking API, Windows 8 and later) for one
    /// language. Where the platform has none, IsPlatformSupported is false.
    /// </summary>
    public sealed class SpellChecker {
        private readonly ISpellChecker checker;

        public SpellChecker(string languageTag) {
            // Throws when the factory cannot be created, because the class lookup is asked to
            // throw on error; nothing is caught here.
            this.checker = CreateFactory().CreateSpellChecker(languageTag);
        }

        public static bool IsPlatformSupported() {
            try {
                // Both OS checks run before the factory is tried, and a failed creation throws
                // into the catch, so the answer is false.
                return Environment.OSVersion.Platform == PlatformID.Win32NT
                       && Environment.OSVersion.Version >= new Version(6, 2)
                       && CreateFactory() != null;
            } catch (Exception) {
                return false;
            }
        }

        public static bool IsLanguageSupported(string languageTag) {
            try {
                // A nonzero result counts as supported; any exception, including a failed factory
                // creation, gives false.
                return CreateFactory().IsSupported(languageTag) != 0;
            } catch (Exception) {
                return false;
            }
        }

        /// <summary>
        /// The spelling errors in the text; none when the text is spelled right.
        /// </summary>
        public IEnumerable<SpellingError> Check(string text) {
            var errors = this.checker.Check(text);
            var result = new List<SpellingError>();
            // With PreserveSig, Next hands back its HRESULT as a number: zero means an error was
            // returned, and any other value ends the loop.
            while (errors.Next(out var error) == 0) {
                // The fields are copied before the COM error is released; the corrective action
                // int is cast straight onto RecommendedAction, so both numberings have to line up.
                result.Add(new SpellingError {
                    StartIndex = error.StartIndex,
                    Length = error.Length,
                    RecommendedAction = (RecommendedAction)error.CorrectiveAction,
                    RecommendedReplacement = error.Replacement
                });
                Marshal.ReleaseComObject(error);
            }

            Marshal.ReleaseComObject(errors);
            return result;
        }

        public IEnumerable<string> Suggestions(string word) {
            var suggestions = this.checker.Suggest(word);
            var result = new List<string>();
            var buffer = new string[1];
            // Next fetches one string at a time into the one-slot buffer, with a null pointer for
            // the fetched count; a nonzero result ends the loop.
            while (suggestions.Next(1, buffer, IntPtr.Zero) == 0)
                result.Add(buffer[0]);

            Marshal.ReleaseComObject(suggestions);
            return result;
        }

        /// <summary>
        /// A new factory object is made on every call; the class lookup throws if the class id is
        /// not registered.
        /// </summary>
        private static ISpellCheckerFactory CreateFactory() =>
            (ISpellCheckerFactory)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("7AB36653-1796-484B-BDFA-E74F1DB7C1DC"), true));

        /// <summary>
        /// These declarations must list their members in the platform's vtable order, since COM
        /// calls go by slot; property getters take slots too.
        /// </summary>
        [ComImport, Guid("8E018A9D-2415-4677-BF08-794EA61F94BB"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface ISpellCheckerFactory {
            IEnumString SupportedLanguages { get; }

            int IsSupported([MarshalAs(UnmanagedType.LPWStr)] string languageTag);

            ISpellChecker CreateSpellChecker([MarshalAs(UnmanagedType.LPWStr)] string languageTag);
        }

        [ComImport, Guid("B6FD0B71-E2BC-4653-8D05-F197E412770B"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface ISpellChecker {
            string LanguageTag { [return: MarshalAs(UnmanagedType.LPWStr)] get; }

            IEnumSpellingError Check([MarshalAs(UnmanagedType.LPWStr)] string text);

            IEnumString Suggest([MarshalAs(UnmanagedType.LPWStr)] string word);
        }

        [ComImport, Guid("803E3BD4-2828-4410-8290-418D1D73C762"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IEnumSpellingError {
            /// <summary>
            /// Returns the raw HRESULT instead of turning a failure code into an exception.
            /// </summary>
            [PreserveSig]
            int Next(out ISpellingError value);
        }

        [ComImport, Guid("B7C82D61-FBE8-4B47-9B27-6C0D2E0DE0A3"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface ISpellingError {
            uint StartIndex { get; }

            uint Length { get; }

            int CorrectiveAction { get; }

            string Replacement { [return: MarshalAs(UnmanagedType.LPWStr)] get; }
        }
    }
}
