/*
 * Holds one language choice as a culture plus a language code, and builds its display label from
 * the culture's native and English names, title-cased by that culture's text rules.
 */
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace Galtenix.Client.Shell.Backdoor
{
    class LanguageMenuItem : INotifyPropertyChanged
    {
        public LanguageMenuItem(CultureInfo cultureInfo, string languageCode)
        {
            CultureInfo = cultureInfo;
            LanguageCode = languageCode;
        }

        public CultureInfo CultureInfo { get; set; }
        public string LanguageCode { get; set; }

        /// <summary>
        /// Example: a German culture gives NativeName "Deutsch" and EnglishName "German", so the
        /// label is "Deutsch (German)". The result is recomputed on every read.
        /// </summary>
        public string Label => CultureInfo.TextInfo.ToTitleCase(CultureInfo.NativeName + " (" + CultureInfo.EnglishName + ")");

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
