using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Graph.ViewModel
{
	/// <summary>
	/// Sorts a collection of tree items by their label.
	/// </summary>
	public class SortLevelsConverter : IValueConverter
	{
		#region IValueConverter Members

		/// <summary>
		/// Converts the specified value.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="targetType">Type of the target.</param>
		/// <param name="parameter">The parameter.</param>
		/// <param name="culture">The culture.</param>
		/// <returns></returns>
		public object Convert(object value, Type targetType,
			object parameter, System.Globalization.CultureInfo culture)
		{
			if( value == null )
			{
				return null;
			}
			// A null value yields null, so the binding shows nothing rather than failing on the
			// cast below.
			ObservableCollection<TreeViewItemViewModel> table = (ObservableCollection<TreeViewItemViewModel>)value;
			// GetDefaultView returns the one view shared by every binding to this collection, so
			// the sort applies to all of them and not only to this target.
			ListCollectionView view = (ListCollectionView)CollectionViewSource.GetDefaultView( table );
			// Each conversion adds another Label description to that shared view, so converting
			// the same collection twice leaves duplicate sort descriptions.
			view.SortDescriptions.Add( new SortDescription( "Label",
				ListSortDirection.Ascending ) );
			return view;
		}

		/// <summary>
		/// Converts the back.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="targetType">Type of the target.</param>
		/// <param name="parameter">The parameter.</param>
		/// <param name="culture">The culture.</param>
		/// <returns></returns>
		public object ConvertBack(object value, Type targetType,
			object parameter, System.Globalization.CultureInfo culture)
		{
			// One-way only; the sorted view is never written back.
			throw new NotSupportedException( );
		}

		#endregion
	}
}
