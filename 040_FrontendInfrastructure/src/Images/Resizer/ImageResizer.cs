using System;
using System.Buffers;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

namespace Frontend.Infrastructure.Images.Resizer
{
    public enum ImageEncoding
    {
        Png,
        Jpeg
    }

    /// <summary>
    /// Loads an image file (through a buffer rented from the given pool), scales it to a new size
    /// and saves it. Without a Resize the image is saved as it was read, in its own format.
    /// </summary>
    internal sealed class ImageResizer : IDisposable
    {
        private readonly ArrayPool<byte> pool;
        private byte[] buffer;
        private Bitmap image;
        private ImageFormat format;

        public ImageResizer(string filename, ArrayPool<byte> pool)
        {
            this.pool = pool;
            var length = (int)new FileInfo(filename).Length;
            this.buffer = pool.Rent(length);
            using (var file = File.OpenRead(filename))
            {
                var read = 0;
                while (read < length)
                {
                    var n = file.Read(this.buffer, read, length - read);
                    if (n == 0) break;
                    read += n;
                }
            }

            // The bitmap is copied out of the stream, so the rented buffer is not kept by it.
            using (var stream = new MemoryStream(this.buffer, 0, length, false))
            using (var loaded = Image.FromStream(stream))
            {
                this.format = loaded.RawFormat;
                this.image = new Bitmap(loaded);
            }
        }

        /// <summary>
        /// Scales the image to width x height (the caller keeps the aspect ratio), to be saved
        /// with the given encoding.
        /// </summary>
        public void Resize(int width, int height, ImageEncoding encoding)
        {
            var size = new ImageSize(width, height, 0, 0);
            var resized = new Bitmap(size.Width, size.Height, PixelFormat.Format32bppArgb);
            using (var graphics = Graphics.FromImage(resized))
            {
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.SmoothingMode = SmoothingMode.HighQuality;
                graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
                graphics.CompositingQuality = CompositingQuality.HighQuality;
                graphics.DrawImage(this.image, new Rectangle(size.XOffset, size.YOffset, size.Width, size.Height));
            }

            this.image.Dispose();
            this.image = resized;
            this.format = encoding == ImageEncoding.Png ? ImageFormat.Png : ImageFormat.Jpeg;
        }

        public bool SaveToFile(string filename)
        {
            try
            {
                var codec = ImageFormat.Jpeg.Equals(this.format) || ImageFormat.Png.Equals(this.format) ? this.format : ImageFormat.Jpeg;
                this.image.Save(filename, codec);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void Dispose()
        {
            this.image?.Dispose();
            this.image = null;
            if (this.buffer != null)
            {
                this.pool.Return(this.buffer);
                this.buffer = null;
            }
        }
    }
}
