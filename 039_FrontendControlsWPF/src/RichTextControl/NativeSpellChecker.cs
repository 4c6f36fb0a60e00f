/*
 * Adapts a platform spell checker to the Telerik ISpellChecker interface used for proofing. The
 * constructor reads the culture from the client once. It turns checking on only when both the
 * platform and that culture's language are supported; otherwise every word counts as correct and
 * no suggestions are returned. The culture arguments on the overloads are ignored, and the word
 * list can't be changed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Frontend.Infrastructure.Spellchecking;
using Frontend.Infrastructure;
using Infrastructure.Extensions;
using Telerik.Windows.Documents.Proofing;
using SpellChecker = Frontend.Infrastructure.Spellchecking.SpellChecker;

namespace Frontend.Controls.WPF.RichTextControl
{
    public class NativeSpellChecker : ISpellChecker
    {
        private readonly SpellChecker nativeSpellChecker;
        /// <summary>
        /// Fixed at construction; when false, nativeSpellChecker stays null and no method here
        /// touches it.
        /// </summary>
        private readonly bool isSpellCheckerEnabled;

        public NativeSpellChecker()
        {
            SpellCheckingCulture = GaltenixClient.Current.SpellCheckingCulture;
            // The platform test runs first, so the language is queried only on a supported
            // platform.
            isSpellCheckerEnabled = SpellChecker.IsPlatformSupported() && SpellChecker.IsLanguageSupported(SpellCheckingCulture.Name);

            if (isSpellCheckerEnabled)
            {
                nativeSpellChecker = new SpellChecker(SpellCheckingCulture.Name);
            }

            // Uppercase words and words containing digits are left out of checking.
            Settings = new SpellCheckerSettings
            {
                SpellCheckUppercaseWords = false,
                SpellCheckWordsWithNumbers = false
            };
        }

        public CultureInfo SpellCheckingCulture { get; set; }
        public SpellCheckerSettings Settings { get; set; }

        public bool CheckWordIsCorrect(string word)
        {
            if (!isSpellCheckerEnabled)
            {
                return true;
            }

            // The word counts as correct when Check yields nothing for it.
            return nativeSpellChecker.Check(word).Empty();
        }

        /// <summary>
        /// The culture argument is ignored. The check uses the culture from the constructor, even
        /// if SpellCheckingCulture has since been set to another.
        /// </summary>
        public bool CheckWordIsCorrect(string word, CultureInfo culture)
        {
            return CheckWordIsCorrect(word);
        }

        public ICollection<string> GetSuggestions(string word)
        {
            if (!isSpellCheckerEnabled)
            {
                // An empty list, never null, when checking is off.
                return new List<string>();
            }

            return new List<string>(nativeSpellChecker.Suggestions(word));
        }

        public ICollection<string> GetSuggestions(string word, CultureInfo culture)
        {
            return GetSuggestions(word);
        }

        /// <summary>
        /// Always false, whatever the culture. AddWord and RemoveWord store nothing and only raise
        /// DataChanged.
        /// </summary>
        public bool CanAddWord()
        {
            return false;
        }

        public bool CanAddWord(CultureInfo culture)
        {
            return false;
        }

        public void AddWord(string word)
        {
            DataChanged?.Invoke(this, new EventArgs());
        }

        public void AddWord(string word, CultureInfo culture)
        {
            DataChanged?.Invoke(this, new EventArgs());
        }

        public void RemoveWord(string word)
        {
            DataChanged?.Invoke(this, new EventArgs());
        }

        public void RemoveWord(string word, CultureInfo culture)
        {
            DataChanged?.Invoke(this, new EventArgs());
        }

        public IWordDictionary GetDictionary()
        {
            throw new NotImplementedException();
        }

        public IWordDictionary GetDictionary(CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public ICustomWordDictionary GetCustomDictionary()
        {
            throw new NotImplementedException();
        }

        public ICustomWordDictionary GetCustomDictionary(CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Raised with empty EventArgs by each AddWord and RemoveWord overload.
        /// </summary>
        public event EventHandler DataChanged;
    }
}
