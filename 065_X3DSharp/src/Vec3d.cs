using System.Globalization;

namespace X3DSharp
{
    /// <summary>
    /// SFVec3d: a 3D vector of doubles (zero when new).
    /// </summary>
    public class Vec3d
    {
        public Vec3d() { }

        public Vec3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", X, Y, Z);
        }
    }
}
