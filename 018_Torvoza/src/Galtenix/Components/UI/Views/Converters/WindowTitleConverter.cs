/*
 * Builds the window title from a SystemInformation value. Any other value, including null, gives
 * an empty title. An unselected system gives a localized prompt. A selected, linked system shows
 * both names, and a selected but unlinked one shows only the modelled name inside a localized
 * pattern.
 */
using Torvoza.Galtenix.Language;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Galtenix.Components.UI.Views.Converters
{
    public class WindowTitleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            SystemInformation systemInformation = value as SystemInformation;
            string title = string.Empty;
            if (systemInformation == null || systemInformation == null)
            {
                return title;
            }
            if (systemInformation.IsSelected)
            {
                if (systemInformation.IsLinked)
                {
                    // For example, planned "P1" and modelled "M1" give "P1 <-> M1".
                    title = string.Format("{0} <-> {1}", systemInformation.PlannedSystemName, systemInformation.ModelledSystemName);
                }
                else
                {
                    // The localized text is used as the format string, so the modelled name fills
                    // its {0} slot; a placeholder above {0} in that text would make string.Format
                    // throw FormatException.
                    title = string.Format(Torvoza.Galtenix.Language.Language.GetLang("LANG_NOT_LINKED_X"), systemInformation.ModelledSystemName);
                }
            }
            else
            {
                title = Torvoza.Galtenix.Language.Language.GetLang("LANG_PLEASE_SELECT_A_SYSTEM");
            }
            return title;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
