/*
 * Wraps an ImageSource in a WPF Image control of fixed size, 20 by 20 by default, centered both
 * vertically and horizontally for use as a small icon.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Frontend.Infrastructure.Images {

	public static class ImageSourceExtensions {

		public static Image ToSmallIcon(this ImageSource imageSource, int width = 20, int height = 20) {
			return new Image {
				Source = imageSource,
				Width = width,
				Height = height,
				VerticalAlignment = VerticalAlignment.Center,
				HorizontalAlignment = HorizontalAlignment.Center
			};
		}

	}
}
