/*
 * Declares icon lookups by resource name, in two forms: ImageSource for a bitmap source, and
 * ready-made Image elements. Each form comes with an explicit width and height or in large, medium
 * and small variants, and each is offered with or without an overlay name.
 */
using System.Windows.Controls;
using System.Windows.Media;

namespace Frontend.WPF.Icons
{
	/// <summary>
	/// Looks up icons of the application's resources by name, optionally with an overlay icon.
	/// </summary>
	public interface IIconHelper
	{
		ImageSource GetIcon(string iconName, string overlayName);

		ImageSource GetIcon(string iconName);

		ImageSource GetIcon(string iconName, string overlayName, int width, int height);

		ImageSource GetIcon(string iconName, int width, int height);

		ImageSource GetLargeIcon(string iconName, string overlayName);

		ImageSource GetLargeIcon(string iconName);

		ImageSource GetMediumIcon(string iconName, string overlayName);

		ImageSource GetMediumIcon(string iconName);

		ImageSource GetSmallIcon(string iconName, string overlayName);

		ImageSource GetSmallIcon(string iconName);

		/// <summary>
		/// Returns an Image element rather than an ImageSource, so the result can go straight into
		/// a visual tree.
		/// </summary>
		Image GetImage(string iconName, string overlayName, int width, int height);

		Image GetImage(string iconName, int width, int height);

		Image GetLargeImage(string iconName, string overlayName);

		Image GetLargeImage(string iconName);

		Image GetMediumImage(string iconName, string overlayName);

		Image GetMediumImage(string iconName);

		Image GetSmallImage(string iconName, string overlayName);

		Image GetSmallImage(string iconName);
	}
}
