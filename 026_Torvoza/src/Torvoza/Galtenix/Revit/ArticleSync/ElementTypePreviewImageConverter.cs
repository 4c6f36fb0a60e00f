/*
 * Converts a bound Revit element into a 50 by 50 pixel WPF image source, one way only. An element
 * type yields its own preview image, and a material yields a square filled with its color.
 * Anything else, including an element type without a preview, yields null.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Data;
using Autodesk.Revit.DB;
using Frontend.Infrastructure.Images;
using Infrastructure.Extensions;
using Color = System.Drawing.Color;

namespace Torvoza.Galtenix.Revit.ArticleSync
{
    public class ElementTypePreviewImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var elementType = value as ElementType;
            if (elementType != null)
            {
                var image = elementType.GetPreviewImage(new Size(50, 50));

                // Without a preview, control falls past the material check and ends at null.
                if (image != null)
                    return image.ToImageSource();
            }

            var material = value as Material;
            if (material != null)
            {
                var image = new Bitmap(50, 50);

                using (var graphics = Graphics.FromImage(image))
                {
                    using (var brush = new SolidBrush(ConvertRevitColor(material.Color)))
                    {
                        graphics.FillRectangle(brush, 0, 0, 50, 50);
                    }
                }

                return image.ToImageSource();
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Maps the Revit color's red, green and blue channels to an opaque drawing color. If
        /// reading them throws Revit's InvalidOperationException, the swatch is painted black
        /// instead.
        /// </summary>
        private Color ConvertRevitColor(Autodesk.Revit.DB.Color rColor)
        {
            try
            {
                return Color.FromArgb(rColor.Red, rColor.Green, rColor.Blue);
            }
            catch (Autodesk.Revit.Exceptions.InvalidOperationException)
            {
                return Color.Black;
            }
        }
    }
}
