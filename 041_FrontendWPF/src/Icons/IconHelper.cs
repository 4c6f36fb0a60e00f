/*
 * Builds icon images from vector resources found by name in the client's resources, optionally
 * with a second resource placed on top as an overlay. Every GetIcon variant ends in CombineIcons,
 * so size arguments have no effect on the ImageSource. The image variants wrap that source in a
 * centered Image of 32, 24 or 16 pixels, or of the size given.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Frontend.Infrastructure;
using Frontend.WPF.Converters;
using Frontend.WPF.Utils;

namespace Frontend.WPF.Icons
{
	public class IconHelper : IIconHelper
	{
		public ImageSource GetIcon(string iconName, string overlayName)
		{
			return CombineIcons(iconName, overlayName);
		}

		public ImageSource GetIcon(string iconName)
		{
			// An empty overlay name sends CombineIcons down its no-overlay branch.
			return GetIcon(iconName, string.Empty);
		}

		/// <summary>
		/// The icons are vector drawings, so one image serves every size; the size variants
		/// return the same image as GetIcon.
		/// </summary>
		public ImageSource GetIcon(string iconName, string overlayName, int width, int height) => GetIcon(iconName, overlayName);

		public ImageSource GetIcon(string iconName, int width, int height) => GetIcon(iconName);

		public ImageSource GetLargeIcon(string iconName, string overlayName) => GetIcon(iconName, overlayName);

		public ImageSource GetLargeIcon(string iconName) => GetIcon(iconName);

		public ImageSource GetMediumIcon(string iconName, string overlayName) => GetIcon(iconName, overlayName);

		public ImageSource GetMediumIcon(string iconName) => GetIcon(iconName);

		public ImageSource GetSmallIcon(string iconName, string overlayName) => GetIcon(iconName, overlayName);

		public ImageSource GetSmallIcon(string iconName) => GetIcon(iconName);

		public Image GetImage(string iconName, string overlayName, int width, int height)
		{
			var icon = GetIcon(iconName, overlayName);
			return 
				GetImage(icon, width, height);
		}

		public Image GetImage(string iconName, int width, int height)
		{
			var icon = GetIcon(iconName);
			return GetImage(icon, width, height);
		}

		public Image GetLargeImage(string iconName, string overlayName)
		{
			var icon = GetIcon(iconName, overlayName);
			return GetImage(icon, 32, 32);
		}

		public Image GetLargeImage(string iconName)
		{
			var icon = GetIcon(iconName);
			return GetImage(icon, 32, 32);
		}

		public Image GetMediumImage(string iconName, string overlayName)
		{
			var icon = GetIcon(iconName, overlayName);
			return GetImage(icon, 24, 24);
		}

		public Image GetMediumImage(string iconName)
		{
			var icon = GetIcon(iconName);
			return GetImage(icon, 24, 24);
		}

		public Image GetSmallImage(string iconName, string overlayName)
		{
			var icon = GetIcon(iconName, overlayName);
			return GetImage(icon, 16, 16);
		}

		public Image GetSmallImage(string iconName)
		{
			var icon = GetIcon(iconName);
			return GetImage(icon, 16, 16);
		}

		private static ImageSource CombineIcons(string iconName, string overlayName)
		{
			// Resource lookup and drawing run inside the marshalled delegate at Send priority; the
			// captured icon is read right after MarshallMethod returns, so the delegate must have
			// finished by then.
			var marshaller = new UiThreadMarshaller();
			ImageSource icon = null;
			marshaller.MarshallMethod(() =>
				{
					// Both the base and the overlay resources must be Viewboxes, or the cast in
					// FindResourceOnUIThread throws.
					var baseIcon = FindResourceOnUIThread<Viewbox>(iconName);

					if (string.IsNullOrEmpty(overlayName))
					{
						icon = DrawingImageFactory.CreateFromViewbox(baseIcon, OverlayIconPlacement.NotRelevant);
						return;
					}

					// The overlay is added into the Canvas child of the element that FindResource
					// returned and removed again once the image is drawn. The base resource must
					// wrap a Canvas, or the cast throws.
					var overlay = FindResourceOnUIThread<Viewbox>(overlayName);

					((Canvas) baseIcon.Child).Children.Add(overlay);

					// BottomRight placement is passed only when an overlay was added; the plain
					// branch passes NotRelevant.
					icon = DrawingImageFactory.CreateFromViewbox(baseIcon, OverlayIconPlacement.BottomRight);
					((Canvas) baseIcon.Child).Children.Remove(overlay);
				}, DispatcherPriority.Send);

			return icon;
		}

		private static TResource FindResourceOnUIThread<TResource>(string iconName)
			where TResource : FrameworkElement
		{
			// The resource is looked up by key and cast straight to the requested type, with no
			// type check.
			return (TResource)GaltenixClient.Current.FindResource(iconName);
		}

		private Image GetImage(ImageSource imageSource, int width = 20, int height = 20)
		{
			// Only the Image's Width and Height differ between the size variants; the source is
			// the same.
			return new Image
			{
				Source = imageSource,
				Width = width,
				Height = height,
				VerticalAlignment = VerticalAlignment.Center,
				HorizontalAlignment = HorizontalAlignment.Center
			};
		}
	}
}
