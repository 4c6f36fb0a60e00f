using System.Globalization;

namespace X3DSharp
{
    /// <summary>
    /// SFColor: red, green and blue, each 0..1.
    /// </summary>
    public class Color
    {
        public Color() { }

        public Color(float r, float g, float b)
        {
            R = r;
            G = g;
            B = b;
        }

        public float R { get; set; }
        public float G { get; set; }
        public float B { get; set; }

        /// <summary>X3D text form: "r g b".</summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", R, G, B);
        }
    }
}
