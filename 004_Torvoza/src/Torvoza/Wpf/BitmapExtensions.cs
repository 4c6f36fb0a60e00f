/*
 * Converts System.Drawing bitmaps and icons into WPF ImageSource objects by creating a GDI bitmap
 * handle, building a BitmapSource from that handle and then deleting the handle. The icon path
 * first renders the icon to a Bitmap, and the non-extension static method just forwards to the
 * Bitmap overload.
 */
using System;
using System.Drawing;
using System.Windows.Media;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Interop;

namespace Torvoza.Wpf
{
    public static class BitmapExtensions
    {
        public static ImageSource ToImageSource(this Bitmap bitmap)
        {
            var handle = bitmap.GetHbitmap();
            try
            {
                // Int32Rect.Empty takes the whole bitmap, and the size options ask for the
                // bitmap's own pixel width and height.
                var source = Imaging.CreateBitmapSourceFromHBitmap(
                            handle,
                            IntPtr.Zero,
                            Int32Rect.Empty,
                            BitmapSizeOptions.FromWidthAndHeight(bitmap.Width, bitmap.Height));

                return source;
            }
            finally
            {
                // Runs even if the conversion throws, so the GetHbitmap handle is released on
                // every path.
                NativeMethods.DeleteObject(handle);
            }
        }

        public static ImageSource ToImageSource(this System.Drawing.Icon icon)
        {
            System.Drawing.Bitmap bmp = icon.ToBitmap();
            IntPtr hBitmap = bmp.GetHbitmap();

            try
            {
                // FromEmptyOptions keeps the converted icon bitmap's own size.
                ImageSource wpfBitmap =
                     Imaging.CreateBitmapSourceFromHBitmap(hBitmap,
                                                                        IntPtr.Zero,
                                                                        Int32Rect.Empty,
                                                                        BitmapSizeOptions.FromEmptyOptions());

                return wpfBitmap;
            }
            finally
            {
                NativeMethods.DeleteObject(hBitmap);
            }
        }

        public static ImageSource BitmapToImageSource(Bitmap bitmap)
        {
            return ToImageSource(bitmap);
        }
    }
}
