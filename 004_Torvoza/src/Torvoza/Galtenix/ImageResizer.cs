/*
 * Scales an image down to a maximum height, keeping its aspect ratio, and writes the result to a
 * temporary file. It returns true with the new path when a file was written. It returns false with
 * the original path when a PNG needed no scaling or any step threw. Images that are not PNG are
 * re-saved as JPEG even when they are not scaled.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Torvoza.Galtenix
{
    public class ImageResizer
    {
        public bool Resize(string filename, double maxHeight, out string tempFileName)
        {
            Bitmap image = null;
            try
            {
                image = new Bitmap(filename);
                bool resized = false;
                if (image.Height > maxHeight)
                {
                    // For example, a 400x1000 image with maxHeight 500 gives factor 0.5 and a
                    // 200x500 result.
                    var resizeFactor = Convert.ToDouble(maxHeight) / image.Height;
                    var newImage = new Bitmap(image, new Size(Convert.ToInt32(image.Width * resizeFactor), Convert.ToInt32(maxHeight)));
                    image.Dispose();
                    image = newImage;
                    resized = true;
                }

                string ext = Path.GetExtension(filename);
                if (ext != null) ext = ext.ToLower();
                if (ext == ".png" && !resized)
                {
                    tempFileName = filename;
                    return false;
                }

                // Any extension other than .png, including none, becomes .jpg.
                ext = ext == ".png" ? ".png" : ".jpg";
                tempFileName = Utils.TempFile(ext);
                // The format is passed explicitly so the data matches the extension.
                image.Save(tempFileName, ext == ".png" ? ImageFormat.Png : ImageFormat.Jpeg);
                image.Dispose();

                return true;
            }
            catch (Exception)
            {
                tempFileName = filename;
                return false;
            }
            finally
            {
                // Releases the bitmap on the early-return and failure paths as well.
                if (image != null) image.Dispose();
            }
        }
    }
}
