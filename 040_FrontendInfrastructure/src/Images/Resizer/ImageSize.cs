/*
 * Immutable width, height and x and y offsets, set once in the constructor and visible only inside
 * this assembly.
 */
namespace Frontend.Infrastructure.Images.Resizer
{
    internal class ImageSize
    {
        internal ImageSize(int width, int height, int xOffset, int yOffset)
        {
            Width = width;
            Height = height;
            XOffset = xOffset;
            YOffset = yOffset;
        }

        internal int Width { get; }
        internal int Height { get; }
        internal int XOffset { get; }
        internal int YOffset { get; }
    }
}
