/*
 * Serves icon images as frozen ImageSources from XAML resource dictionaries and from bitmap files
 * packed in the resources assembly. The named getters pass a group name to GetImage, which looks
 * the key up in the client's resources on the dispatcher thread. It draws a Canvas or Viewbox,
 * adding an overlay from the common group when one is named. PreloadIconGroups loads each group
 * dictionary by pack URI into a private map, which the overlay path and GetImageOldWay read, and
 * freezes the freezable entries. Bitmap files are cached by name in a separate concurrent map.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Frontend.Infrastructure;
using Frontend.WPF.Converters;

namespace Frontend.WPF.Icons
{
	public class IconManager
	{
		private static IconManager iconManager;
		/// <summary>
		/// Set by PreloadIconGroups; when true, images are built on the calling thread and
		/// FreezeResources does nothing.
		/// </summary>
		private static bool usedForTesting;
		/// <summary>
		/// Case-insensitive, so "Logo.png" and "logo.png" share one cached bitmap.
		/// </summary>
		private readonly ConcurrentDictionary<string, ImageSource> imageDictionary = new ConcurrentDictionary<string, ImageSource>(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// Group dictionaries by name; a plain Dictionary, so Add throws on a name already present
		/// and the indexer throws for one never loaded.
		/// </summary>
		private readonly Dictionary<string, ResourceDictionary> resourceDictionaries =
			new Dictionary<string, ResourceDictionary>(StringComparer.OrdinalIgnoreCase);

		private IconManager()
		{
		}

		private static IconManager CurrentInstance
		{
			get { return iconManager ?? (iconManager = new IconManager()); }
		}

		public static ImageSource GetArticleImage(string imageKey, string overlay = "")
		{
			return GetImage("article", imageKey, overlay);
		}

		public static ImageSource GetArticleGroupImage(string imageKey, string overlay = "")
		{
			return GetImage("article_group", imageKey, overlay);
		}

		public static ImageSource GetArticleSubImage(string imageKey, string overlay = "")
		{
			return GetImage("article_sub", imageKey, overlay);
		}

		public static ImageSource GetArticleChildImage(string imageKey, string overlay = "")
		{
			return GetImage("article_child", imageKey, overlay);
		}

		public static ImageSource GetExportAndReportImage(string imageKey, string overlay = "")
		{
			return GetImage("export_and_report", imageKey, overlay);
		}

		public static ImageSource GetFileImage(string imageKey, string overlay = "")
		{
			return GetImage("file", imageKey, overlay);
		}

		public static ImageSource GetClassificationImage(string imageKey, string overlay = "")
		{
			return GetImage("classification", imageKey, overlay);
		}

		public static ImageSource GetCommonImage(string imageKey, string overlay = "")
		{
			return GetImage("common", imageKey, overlay);
		}

		public static ImageSource GetFirmImage(string imageKey, string overlay = "")
		{
			return GetImage("firm", imageKey, overlay);
		}

		public static ImageSource GetRoomTemplateImage(string imageKey, string overlay = "")
		{
			return GetImage("room_template", imageKey, overlay);
		}

		public static ImageSource GetProductImage(string imageKey, string overlay = "")
		{
			return GetImage("product", imageKey, overlay);
		}

		public static ImageSource GetOccurrenceImage(string imageKey, string overlay = "")
		{
			return GetImage("occurrence", imageKey, overlay);
		}

		public static ImageSource GetImage(string imageName)
		{
			// GetOrAdd loads the bitmap only when the name is not cached yet.
			return CurrentInstance.imageDictionary
				.GetOrAdd(imageName,
					imgName => GetImageFromResource(imgName));
		}

		public static ImageSource GetImageOldWay(string iconGroupName, string imageKey, string overlay = "")
		{
			// Needs PreloadIconGroups first: an unloaded group name throws KeyNotFoundException
			// here.
			var resourceDictionary = CurrentInstance.resourceDictionaries[iconGroupName];
			var resourceAsImageSource = string.IsNullOrEmpty(overlay)
				? GetImageWithoutOverlay(imageKey, resourceDictionary)
				: GetImageWithOverlay(imageKey, overlay, resourceDictionary);

			resourceAsImageSource.Freeze();

			return resourceAsImageSource;
		}

		public static ImageSource GetImage(string iconGroupName, string imageKey, string overlay = "")
		{
			// The group name does not choose the dictionary here; every key is looked up in the
			// client's resources.
			var dictionary = GaltenixClient.Current.Resources;
			ImageSource resourceAsImageSource = null;

			if (usedForTesting)
			{
				resourceAsImageSource = string.IsNullOrEmpty(overlay)
				? GetImageWithoutOverlay(imageKey, dictionary)
				: GetImageWithOverlay(imageKey, overlay, dictionary);
				resourceAsImageSource.Freeze();
			}
			else
			{
				// Dispatcher.Invoke runs the drawing on the client's UI thread and waits, so the
				// captured result is set before it is returned; freezing lets other threads use
				// it.
				GaltenixClient.Current.Dispatcher.Invoke(() =>
				{
					resourceAsImageSource = string.IsNullOrEmpty(overlay)
						? GetImageWithoutOverlay(imageKey, dictionary)
						: GetImageWithOverlay(imageKey, overlay, dictionary);

					if (resourceAsImageSource.CanFreeze)
					{
						resourceAsImageSource.Freeze();
					}

				});
			}

			return resourceAsImageSource;
		}

		public static ImageSource GetRoomImage(string imageKey, string overlay = "")
		{
			return GetImage("room", imageKey, overlay);
		}

		public static void PreloadImages(IEnumerable<string> imageNames)
		{
			foreach (var imageName in imageNames)
			{
				// GetImage already stores the bitmap in the cache, so each name is loaded once.
				var image = GetImage(imageName);
				CurrentInstance.imageDictionary.TryAdd(imageName, image);
				if (image.CanFreeze)
				{
					image.Freeze();
				}
			}
		}

		public static void PreloadIconGroups(bool preloadForTesting)
		{
			// The test flag is set before the loop so FreezeResources below already sees it.
			usedForTesting = preloadForTesting;
			foreach (var iconGroupName in IconGroupNames)
			{
				// For the group "room" this gives .../Resources/icons_room.xaml.
				var resourceUri = new Uri("pack://application:,,,/Frontend.Resources.WPF;component/Resources/icons_" + iconGroupName + ".xaml", UriKind.RelativeOrAbsolute);
				var resourceDictionary = new ResourceDictionary { Source = resourceUri };

				// Calling this a second time, or after the common group was loaded on demand,
				// throws because the name is already a key.
				CurrentInstance.resourceDictionaries.Add(iconGroupName, resourceDictionary);

				FreezeResources(resourceDictionary);
			}

			var extraDictionaries = new List<string>();
			extraDictionaries.Add("RDDomainIcons");
			extraDictionaries.Add("RDOverlayIcons");
			extraDictionaries.Add("RDMiscIcons");

			foreach (var dictionary in extraDictionaries)
			{
				// The extra dictionaries keep their file name without the icons_ prefix and are
				// stored under it.
				var resourceUri = new Uri("pack://application:,,,/Frontend.Resources.WPF;component/Resources/" + dictionary + ".xaml", UriKind.RelativeOrAbsolute);
				var resourceDictionary = new ResourceDictionary { Source = resourceUri };

				CurrentInstance.resourceDictionaries.Add(dictionary, resourceDictionary);

				FreezeResources(resourceDictionary);
			}
		}

		public static ImageSource GetNastyImage(string imageKey, string whatYouRellyNeed)
		{
			return GetImage("nasty", imageKey);
		}

		public static ImageSource GetSystemImage(string imageKey, string overlay = "")
		{
			return GetImage("system", imageKey, overlay);
		}

		public static ImageSource GetZoneImage(string imageKey, string overlay = "")
		{
			return GetImage("zone", imageKey, overlay);
		}

		private static ImageSource GetImageWithOverlay(string imageKey, string overlay, ResourceDictionary dictionary)
		{
			// Overlays are read from the common group, which is loaded here if PreloadIconGroups
			// has not done so.
			LoadResourceDictionaryByNameIfNotLoaded("common"/*Most of the overlays live in icons_common.xaml*/);

			var commonDictionary = CurrentInstance.resourceDictionaries["common"];

			// A 32 by 32 transparent canvas holds the base icon and the overlay, added in that
			// order, so the overlay draws on top.
			var result = new Canvas
			{
				VerticalAlignment = VerticalAlignment.Stretch,
				HorizontalAlignment = HorizontalAlignment.Stretch,
				Background = Brushes.Transparent,
				Width = 32,
				Height = 32
			};

			// The base icon must be a Canvas, or this cast throws.
			var originalIcon = (Canvas)dictionary[imageKey];
			ForceSize(originalIcon);

			var overlayIcon = commonDictionary[overlay] as Canvas;

			// If the overlay entry is not a Canvas, the still empty result canvas is drawn,
			// without the base icon.
			if (overlayIcon == null)
				return DrawingImageFactory.CreateFromCanvas(result, OverlayIconPlacement.BottomRight);
			
			// The overlay is shrunk to 16 by 16, half of the 32 pixel canvas.
			ForceSize(overlayIcon, 16, 16);

			result.Children.Add(originalIcon);
			result.Children.Add(overlayIcon);

			// The result is laid out at 32 by 32 so its children have positions when drawn.
			ForceSize(result);

			// The shared icon resources are taken out again, so a later request can draw them anew.
			var image = DrawingImageFactory.CreateFromCanvas(result, OverlayIconPlacement.BottomRight);
			result.Children.Clear();
			return image;
		}

		private static void ForceSize(Canvas canvas)
		{
			// Width and Height must already be set; Measure and Arrange then lay the canvas out at
			// exactly that size without it being shown.
			var size = new Size(canvas.Width, canvas.Height);

			canvas.Measure(size);
			canvas.Arrange(new Rect(size));
		}

		private static void ForceSize(Canvas canvas, int width, int height)
		{
			canvas.Width = width;
			canvas.Height = height;
		}

		private static ImageSource GetImageWithoutOverlay(string imageKey, ResourceDictionary dictionary)
		{
			var resource = dictionary[imageKey];

			var resourceType = resource.GetType();
			// The type check is exact, so a subclass of Canvas or Viewbox falls through to the
			// DrawingImage cast.
			if (resourceType == typeof(Canvas))
				return DrawingImageFactory.CreateFromCanvas((Canvas)resource, OverlayIconPlacement.NotRelevant);

			if (resourceType == typeof(Viewbox))
				return DrawingImageFactory.CreateFromViewbox((Viewbox)resource, OverlayIconPlacement.NotRelevant);

			// Any other resource must be a DrawingImage, or this cast throws.
			return (DrawingImage)resource;
		}

		private static void LoadResourceDictionaryByNameIfNotLoaded(string iconGroupName)
		{
			if (CurrentInstance.resourceDictionaries.ContainsKey(iconGroupName))
				return;

			var resourceUri = new Uri("pack://application:,,,/Frontend.Resources.WPF;component/Resources/icons_" + iconGroupName + ".xaml", UriKind.RelativeOrAbsolute);
			var resourceDictionary = new ResourceDictionary { Source = resourceUri };

			CurrentInstance.resourceDictionaries.Add(iconGroupName, resourceDictionary);

			FreezeResources(resourceDictionary);
		}

		private static ImageSource GetImageFromResource(string imageName)
		{
			// For "folder.png" the URI ends in /Resources/folder.png; a frozen BitmapImage can be
			// shared from the cache across threads.
			var imageSource = new BitmapImage(new Uri("pack://application:,,,/Frontend.Resources.WPF;component/Resources/" + imageName));
			if (imageSource.CanFreeze)
				imageSource.Freeze();

			return imageSource;
		}

		private static void FreezeResources(System.Collections.IDictionary dictionary)
		{
			// In test mode nothing is frozen and the dispatcher is not used.
			if (usedForTesting)
				return;

			GaltenixClient.Current.Dispatcher.Invoke(
				() =>
				{
					if (dictionary == null)
						return;

					// Every value must be a DependencyObject, or Cast throws; only freezables that
					// report CanFreeze are frozen.
					var freezables = dictionary
						.Values
						.Cast<DependencyObject>()
						.Where(dependencyObject => dependencyObject is Freezable && ((Freezable)dependencyObject).CanFreeze)
						.Cast<Freezable>();

					foreach (var freezable in freezables)
					{
						freezable.Freeze();
					}
				});
		}

		/// <summary>
		/// Conditional on DEBUG, so calls to it are compiled away in other builds.
		/// </summary>
		[Conditional("DEBUG")]
		private static void ThrowIfIconMissing(string iconGroupName, string imageKey, ResourceDictionary dictionary)
		{
			if (!dictionary.Contains(imageKey))
				throw new InvalidOperationException(string.Format("The icon with key {0} does not exist in {1}", imageKey, iconGroupName));
		}

		/// <summary>
		/// Groups loaded by PreloadIconGroups, each from icons_&lt;name&gt;.xaml.
		/// </summary>
		private static readonly string[] IconGroupNames =
			new[]
            {
                "article",
                "article_child",
                "article_group",
                "article_sub",
                "classification",
				"common",
                "export_and_report",
                "file",
                "finishes",
                "firm",
                "nasty",
                "occurrence",
                "procurement",
                "product",
                "room",
                "room_template",
                "system",
                "zone"
            };
	}
}
