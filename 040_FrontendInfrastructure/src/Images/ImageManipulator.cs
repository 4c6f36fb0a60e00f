/*
 * Rotates encoded image bytes 90 degrees clockwise with GDI+ and returns them re-encoded as PNG,
 * whatever the input format was. The streams and the image are disposed before the method returns.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace Frontend.Infrastructure.Images {
	public static class ImageManipulator {
		public static byte[] Rotate(byte[] imageData) {
			using(var input = new MemoryStream(imageData)) {
				using(var image = System.Drawing.Image.FromStream(input)) {
					image.RotateFlip(RotateFlipType.Rotate90FlipNone);
					using(var memory = new MemoryStream()) {
						image.Save(memory, ImageFormat.Png);
						return memory.ToArray();
					}
				}
			}
		}
	}
}
