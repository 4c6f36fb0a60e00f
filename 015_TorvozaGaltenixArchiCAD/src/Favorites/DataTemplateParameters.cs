/*
 * Registers an attached boolean ShowThumbnails property with static get and set accessors, so any
 * WPF element, such as a list, can carry the flag.
 */
using System.Windows;

namespace Torvoza.Galtenix.ArchiCAD.Favorites
{
	public static class DataTemplateParameters
	{
		/// <summary>
		/// No metadata is passed, so elements where the flag is unset read false.
		/// </summary>
		public static readonly DependencyProperty ShowThumbnailsProperty =
			DependencyProperty.RegisterAttached("ShowThumbnails", typeof(bool), typeof(DataTemplateParameters));

		public static bool GetShowThumbnails(DependencyObject obj)
		{
			return (bool)obj.GetValue(ShowThumbnailsProperty);
		}

		public static void SetShowThumbnails(DependencyObject obj, bool value)
		{
			obj.SetValue(ShowThumbnailsProperty, value);
		}
	}
}
