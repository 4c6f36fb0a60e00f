/*
 * Maps each of five CopyTypes values to a localized caption looked up by language key, for display
 * through one-way bindings.
 */
using System;
using System.Windows.Data;
using Torvoza.Galtenix;
using SYVARO.Finishes.Copy;
using Language = Torvoza.Galtenix.Language;

namespace SYVARO.Finishes.Converters
{
    public class CopyTypesToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A value that is not a CopyTypes, null included, falls through to null. So does a
            // CopyTypes value outside the five listed cases.
            if (value is CopyTypes)
            {
                switch ((CopyTypes)value)
                {
                    case CopyTypes.CopyItemsFromRoom:
                        return Language.Language.GetLang("LANG_COPY_EQUIPMENT_FROM");
                    case CopyTypes.CopyItemsFromRoomTemplate:
                        return Language.Language.GetLang("LANG_COPY_ITEMS_FROM");
                    case CopyTypes.CopyItemsFromRoomToRoomTemplate:
                        return Language.Language.GetLang("LANG_COPY_EQUIPMENT_FROM_ROOM");
                    case CopyTypes.CopyItemsToRooms:
                        return Language.Language.GetLang("LANG_COPY_EQUIPMENT_TO");
                    case CopyTypes.CopyItemsToRoomTemplates:
                        return Language.Language.GetLang("LANG_COPY_ITEMS_TO");
                }
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }
}
