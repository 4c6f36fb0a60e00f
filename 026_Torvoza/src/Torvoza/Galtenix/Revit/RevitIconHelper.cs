using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using Frontend.Infrastructure;
using Frontend.WPF.Icons;
using Frontend.WPF.Utils;

namespace Torvoza.Galtenix.Revit
{

    /// <summary>
    ///     Helper methods which will retrieve icons and render them to images.
    /// </summary>
    public class RevitIconHelper : IIconHelper
    {

        /// <summary>
        ///     Returns an icon with an overlay.
        /// </summary>
        public ImageSource GetIcon(String iconName, String overlayName)
        {
            // Rendered at the large size, 32 by 32; a bitmap needs a size above zero.
            return CombineIcons(iconName, overlayName, 32, 32);
        }

        /// <summary>
        ///     Returns an icon.
        /// </summary>
        public ImageSource GetIcon(String iconName)
        {
            return GetIcon(iconName, string.Empty, 32, 32);
        }

        /// <summary>
        ///     Returns an icon with an overlay and with a specified size.
        /// </summary>
        public ImageSource GetIcon(String iconName, String overlayName, int width, int height)
        {
            return CombineIcons(iconName, overlayName, width, height);
        }

        /// <summary>
        ///     Returns an icon with a specified size.
        /// </summary>
        public ImageSource GetIcon(String iconName, int width, int height)
        {
            return GetIcon(iconName, string.Empty, width, height);
        }

        /// <summary>
        ///     Returns a large icon with an overlay.
        /// </summary>
        public ImageSource GetLargeIcon(String iconName, String overlayName)
        {
            return GetIcon(iconName, overlayName, 32, 32);
        }

        /// <summary>
        ///     Returns a large icon.
        /// </summary>
        public ImageSource GetLargeIcon(String iconName)
        {
            return GetIcon(iconName, 32, 32);
        }

        /// <summary>
        ///     Returns a medium sized icon with an overlay.
        /// </summary>
        public ImageSource GetMediumIcon(String iconName, String overlayName)
        {
            return GetIcon(iconName, overlayName, 24, 24);
        }

        /// <summary>
        ///     Returns a medium sized icon.
        /// </summary>
        public ImageSource GetMediumIcon(String iconName)
        {
            return GetIcon(iconName, 24, 24);
        }

        /// <summary>
        ///     Returns a small icon with an overlay.
        /// </summary>
        public ImageSource GetSmallIcon(String iconName, String overlayName)
        {
            return GetIcon(iconName, overlayName, 16, 16);
        }

        /// <summary>
        ///     Returns a small icon.
        /// </summary>
        public ImageSource GetSmallIcon(String iconName)
        {
            return GetIcon(iconName, 16, 16);
        }

        /// <summary>
        ///     Returns an icon with an overlay and with a specified size.
        /// </summary>
        public Image GetImage(String iconName, String overlayName, int width, int height)
        {
            ImageSource imageSource = GetIcon(iconName, overlayName, width, height);
            return GetImage(imageSource, width, height);
        }

        /// <summary>
        ///     Returns an icon with a specified size.
        /// </summary>
        public Image GetImage(String iconName, int width, int height)
        {
            ImageSource imageSource = GetIcon(iconName, width, height);

            return GetImage(imageSource, width, height);
        }

        /// <summary>
        ///     Returns a large icon with an overlay.
        /// </summary>
        public Image GetLargeImage(String iconName, String overlayName)
        {
            ImageSource imageSource = GetLargeIcon(iconName, overlayName);

            return GetImage(imageSource);
        }

        /// <summary>
        ///     Returns a large icon.
        /// </summary>
        public Image GetLargeImage(String iconName)
        {
            ImageSource imageSource = GetLargeIcon(iconName);

            return GetImage(imageSource);
        }

        /// <summary>
        ///     Returns a medium sized icon with an overlay.
        /// </summary>
        public Image GetMediumImage(String iconName, String overlayName)
        {
            ImageSource imageSource = GetMediumIcon(iconName, overlayName);

            return GetImage(imageSource);
        }

        /// <summary>
        ///     Returns a medium sized icon.
        /// </summary>
        public Image GetMediumImage(String iconName)
        {
            ImageSource imageSource = GetMediumIcon(iconName);

            return GetImage(imageSource);
        }

        /// <summary>
        ///     Returns a small icon with an overlay.
        /// </summary>
        public Image GetSmallImage(String iconName, String overlayName)
        {
            ImageSource imageSource = GetSmallIcon(iconName, overlayName);

            return GetImage(imageSource);
        }

        /// <summary>
        ///     Returns a small icon.
        /// </summary>
        public Image GetSmallImage(String iconName)
        {
            ImageSource imageSource = GetSmallIcon(iconName);

            return GetImage(imageSource);
        }

        /// <summary>
        /// Icon lookup and rendering run through the UI thread marshaller with Send priority.
        /// returnValue is read after MarshallMethod returns, so the result depends on that call
        /// having finished the work by then.
        /// </summary>
        private static ImageSource CombineIcons(String iconName, String overlayName, int width, int height)
        {
            UiThreadMarshaller marshaller = new UiThreadMarshaller();
            ImageSource returnValue = null;
            marshaller.MarshallMethod(() =>
                {
                    // Resources are fetched from the client's resource dictionary and cast to
                    // Viewbox. A resource of another type makes the cast throw.
                    Viewbox icon = FindResourceOnUiThread<Viewbox>(iconName);

                    // A null or empty overlay name renders the bare icon.
                    if (string.IsNullOrEmpty(overlayName))
                    {
                        returnValue = RenderViewBoxToBitmap(icon, width, height);
                    }
                    else
                    {
                        Viewbox overlay = FindResourceOnUiThread<Viewbox>(overlayName);
                        // Anchors the overlay to the bottom-right corner of the icon's canvas.
                        // This relies on the icon's child being a Canvas, which the cast below
                        // enforces.
                        overlay.SetValue(Canvas.RightProperty, 0.0);
                        overlay.SetValue(Canvas.BottomProperty, 0.0);
                        Canvas iconCanvas = (Canvas)icon.Child;
                        // The overlay is added to the canvas of the resource object itself and
                        // removed again once the bitmap has been rendered.
                        iconCanvas.Children.Add(overlay);

                        try
                        {
                            returnValue = RenderViewBoxToBitmap(icon, width, height);
                        }
                        finally
                        {
                            iconCanvas.Children.Remove(overlay);
                        }
                    }
                }
                , System.Windows.Threading.DispatcherPriority.Send);

            return returnValue;
        }

        private static TResource FindResourceOnUiThread<TResource>(string iconName) where TResource : FrameworkElement
        {
            return (TResource)Frontend.Infrastructure.GaltenixClient.Current.FindResource(iconName);
        }

        /// <summary>
        /// Measure and Arrange must run before Render, otherwise the Viewbox has no layout and
        /// renders blank. At 96 DPI one device-independent unit equals one pixel, so a 32 by 32
        /// request gives a 32 by 32 pixel bitmap.
        /// </summary>
        internal static ImageSource RenderViewBoxToBitmap(Viewbox viewBox, int width, int height)
        {
            Size desiredSize = new Size(width, height);
            viewBox.Measure(desiredSize);
            viewBox.Arrange(new System.Windows.Rect(desiredSize));
            System.Windows.Media.Imaging.RenderTargetBitmap renderTargetBitmap = new System.Windows.Media.Imaging.RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            renderTargetBitmap.Render(viewBox);
            return renderTargetBitmap;
        }





        #region Private Methods

        /// <summary>
        /// The named Get*Image helpers use this 20 by 20 default display size, whatever size the
        /// icon was rendered at. For example, a 32 px large icon is shown scaled to 20.
        /// </summary>
        private Image GetImage(ImageSource imageSource, int width = 20, int height = 20)
        {
            return new Image
            {
                Source = imageSource,
                Width = width,
                Height = height,
                VerticalAlignment = System.Windows.VerticalAlignment.Center,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Center
            };
        }

        #endregion

    }
}
