/*
 * Rotates a picture's image data 90 degrees clockwise in memory and replaces its bytes with a PNG
 * encoding of the result, whatever the source format was.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using SYVARO.Pictures.Models;

namespace SYVARO.Pictures.Services
{
    public class PictureRotator
    {
        private readonly PictureInfo info;

        public PictureRotator(PictureInfo info)
        {
            this.info = info;
        }

        public void Rotate()
        {
            var source = new MemoryStream(info.Picture.Data);
            Image image = Image.FromStream(source);
            // The decoded image needs this stream kept open until it is re-encoded.

            image.RotateFlip(RotateFlipType.Rotate90FlipNone);

            var stream = new MemoryStream();
            image.Save(stream, ImageFormat.Png);

            var buffer = stream.ToArray();
            // Only the in-memory data changes; PictureDataSaver must be called to persist it.
            info.Picture.SetData(buffer);
            stream.Close();
            source.Close();
        }
    }
}
