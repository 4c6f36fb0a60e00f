/*
 * Produces a downscaled copy of an image file in a temp file when the image is taller than a
 * limit, and otherwise re-saves non-PNG files through the resizer. The return value tells the
 * caller which file to use: true means tempFileName names a newly written file, and false means it
 * equals the input filename. Resizer buffers come from one shared byte pool, and the resizer is
 * disposed on every path.
 */
using System;
using System.Buffers;
using System.IO;
using System.Windows;
using Frontend.Infrastructure.Images.Resizer;
using Infrastructure;
using Infrastructure.Extensions;

namespace Frontend.Infrastructure.Images {
	public static class ImageDownsizer {
		/// <summary>
		/// Shared by all calls; it holds arrays of up to 4 MiB and keeps at most four arrays per
		/// size bucket.
		/// </summary>
		private static readonly ArrayPool<byte> ArrayPool = ArrayPool<byte>.Create(maxArrayLength: 4194304, maxArraysPerBucket: 4);

		public static bool DownSizeAndSave(string filename, int maxHeight, out string tempFileName) {
			return DownSizeAndSave(filename, maxHeight, out tempFileName, false);
		}

		public static bool DownSizeAndSave(string filename, int maxHeight, out string tempFileName, bool throwExceptionIfResizeFails) {
			ImageResizer resizer = null;
			try {
				resizer = new ImageResizer(filename, ArrayPool);
				bool saveImage = false;
				var extension = Path.GetExtension(filename);
				extension = extension?.ToLower();
				
				var imageSize = ImageHelper.GetImageDimensionsFromMetaData(filename);
				
				int newWidth;
				// Width keeps the aspect ratio: a 3000×2000 image with maxHeight 500 scales by
				// 0.25 to 750×500.
				if(imageSize.Height > maxHeight) {
					var fractionScaled = Convert.ToDouble(maxHeight) / imageSize.Height;
					newWidth = Convert.ToInt32(imageSize.Width * fractionScaled);
					resizer.Resize(newWidth, maxHeight, ImageEncoding.Png);
					saveImage = true;
				}

				// A PNG that already fits is used as it is, and no temp file is written.
				if(extension == ".png" && !saveImage) {
					tempFileName = filename;
					return false;
				}

				// The temp file gets png when the source extension contains png, and jpg
				// otherwise.
				extension = extension.IsNullOrEmpty() == false && extension.Contains("png", StringComparison.OrdinalIgnoreCase) ? "png": "jpg";
				
				tempFileName = FileSystemHelper.GetTempFileName(extension);

				var success = resizer.SaveToFile(tempFileName);
				if(!success) {
					tempFileName = filename;
				}
				return success;
			} catch(Exception ) {
				if(throwExceptionIfResizeFails) {
					throw;
				}
				tempFileName  = filename;
				return false;
			} finally {
				resizer?.Dispose();
			}
		}
	}
}
