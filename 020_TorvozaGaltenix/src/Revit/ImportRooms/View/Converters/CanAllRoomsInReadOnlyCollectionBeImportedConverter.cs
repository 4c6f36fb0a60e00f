/*
 * Returns true when every ImportedRoomViewModel in a ReadOnlyCollection<object> has ToBeImported
 * set.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Torvoza.Galtenix.Revit.ImportRooms.ViewModel;

namespace Torvoza.Galtenix.Revit.ImportRooms.View.Converters
{
    public class CanAllRoomsInReadOnlyCollectionBeImportedConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any other value type throws InvalidCastException. Non-matching items are ignored,
            // and an empty collection gives true.
            var readOnlyCollection = (ReadOnlyCollection<object>)value;
            var isImported = readOnlyCollection.OfType<ImportedRoomViewModel>().All(r => r.ToBeImported);
            return isImported;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The converter supports one-way binding only.
            throw new NotImplementedException();
        }
        #endregion
    }
}
