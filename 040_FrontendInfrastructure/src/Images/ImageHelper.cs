/*
 * Reads an image file's pixel width and height from its first decoder frame, using DelayCreation
 * and no caching so that pixel data need not be decoded; the stream is closed before returning.
 */
using System.Drawing;
using System.IO;
using System.Windows.Media.Imaging;

namespace Frontend.Infrastructure.Images {
	public static class ImageHelper {
		public static Size GetImageDimensionsFromMetaData(string filename) {
			int height;
			int width;
			using(var str = File.OpenRead(filename)) {
				var image = BitmapDecoder.Create(str, BitmapCreateOptions.DelayCreation, BitmapCacheOption.None);
				height = image.Frames[0].PixelHeight;
				width = image.Frames[0].PixelWidth;
			}
			return new Size(width, height);
		}
	}
}
