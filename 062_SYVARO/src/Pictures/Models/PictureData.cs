/*
 * Holds raw picture bytes and decodes them on demand into a frozen BitmapImage, caching the
 * result. A failure sets HasError, whether it is thrown while decoding or reported by the image's
 * failure events. The error state is kept until ClearCache resets it and allows another attempt.
 */
using System;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace SYVARO.Pictures.Models
{
    public class PictureData
    {
        private BitmapImage cachedImage;

        public byte[] Data { get; private set; }

        public Exception Exception { get; private set; }

        public bool HasError { get; private set; }

        public BitmapImage Image
        {
            get
            {
                // After an error the getter returns null without retrying, until ClearCache resets
                // the state.
                if (cachedImage != null || HasError)
                {
                    return cachedImage;
                }

                try
                {
                    var image = new BitmapImage();
                    image.DownloadFailed += Image_OnError;
                    image.DecodeFailed += Image_OnError;
                    var ms = new MemoryStream(Data);
                    image.BeginInit();
                    image.CreateOptions = BitmapCreateOptions.IgnoreColorProfile;
                    image.StreamSource = ms;
                    image.EndInit();
                    // Freezing makes the image usable from other threads. An image that cannot be
                    // frozen is not cached and counts as an error, with Exception left null.
                    if (image.CanFreeze)
                    {
                        image.Freeze();
                        cachedImage = image;
                        HasError = false;
                    }
                    else
                    {
                        HasError = true;
                    }
                }
                catch (Exception exception)
                {
                    Exception = exception;
                    HasError = true;
                }

                return cachedImage;
            }
        }

        /// <summary>
        /// Replacing the bytes keeps any cached image; ClearCache must be called for Image to
        /// decode the new data.
        /// </summary>
        public void SetData(byte[] data)
        {
            this.Data = data;
        }

        public void ClearCache()
        {
            cachedImage = null;
            HasError = false;
            Exception = null;
        }

        private void Image_OnError(object sender, ExceptionEventArgs e)
        {
            HasError = true;
            Exception = e.ErrorException;
            cachedImage = null;
        }
    }
}
