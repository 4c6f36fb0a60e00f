/*
 * Decodes encoded image bytes into a frozen BitmapImage and keeps the last good result. Failures
 * are recorded in HasError and Exception instead of being thrown; decode or download failure
 * events, exceptions and results that cannot be frozen all set HasError. ClearCache resets all
 * three.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Frontend.Infrastructure.Images {

	public class ImageConverter {
		private BitmapImage cachedImage;

		public Exception Exception { get; private set; }

		public bool HasError { get; private set; }

		public void ClearCache() {
			this.cachedImage = null;
			this.HasError = false;
			this.Exception = null;
		}

		public BitmapImage ToBitmapImage(byte[] data) {
			try {
				var img = new BitmapImage();
				img.DownloadFailed += Image_OnError;
				img.DecodeFailed += Image_OnError;
				if(data != null) {
					var stream = new MemoryStream(data);
					img.BeginInit();
					img.CreateOptions = BitmapCreateOptions.IgnoreColorProfile;
					img.StreamSource = stream;
					img.EndInit();
				}

				if(img.CanFreeze) {
					img.Freeze();
					this.cachedImage = img;
					this.HasError = false;
				} else {
					this.HasError = true;
				}
			} catch(Exception ex) {
				this.Exception = ex;
				this.HasError = true;
			}
			// On failure this returns the previously cached image, unless an error event has
			// cleared it, so callers must check HasError.
			return this.cachedImage;
		}

		void Image_OnError(object sender, ExceptionEventArgs e) {
			this.HasError = true;
			Exception = e.ErrorException;
			this.cachedImage = null;
		}

	}

}
