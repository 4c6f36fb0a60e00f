/*
 * Returns true when every ImportedRoomViewModel in the view's source collection reports
 * CanBeImported.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Torvoza.Galtenix.Revit.ImportRooms.View.Converters
{
    public class CanAllRoomsInListCollectionViewBeImportedConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value other than a ListCollectionView throws InvalidCastException. The
            // unfiltered SourceCollection is checked, so items of other types are ignored and an
            // empty source gives true.
            var listCollectionView = (ListCollectionView)value;
            var allItems = listCollectionView.SourceCollection.OfType<ViewModel.ImportedRoomViewModel>();
            bool allSameImportanceStatus = allItems.All(irvm => irvm.CanBeImported);
            return allSameImportanceStatus;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The converter supports one-way binding only.
            throw new NotImplementedException();
        }

        #endregion
    }
}
