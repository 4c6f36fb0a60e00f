using System.Windows;
using System.Windows.Controls;
using Frontend.WPF.VisualTree;

namespace Torvoza.Galtenix.ArchiCAD.Favorites
{
	/// <summary>
	/// Simple selector for the favorites data template selection.
	/// </summary>
	public class FavoriteTemplateSelector : DataTemplateSelector
	{
		public DataTemplate ThumbnailTemplate { get; set; }

		public DataTemplate SimpleTemplate { get; set; }

		/// <summary>
		/// Selects the data template.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <param name="container">The container.</param>
		/// <returns>data template</returns>
		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			// Assumes the item sits inside a ListView; the flag is read from that parent's
			// ShowThumbnails attached property.
			if (!(bool)VisualLogicTreeHelper.TryFindParent<ListView>(container).GetValue(DataTemplateParameters.ShowThumbnailsProperty))
			{
				return this.SimpleTemplate;
			}

			return this.ThumbnailTemplate;
		}
	}
}
