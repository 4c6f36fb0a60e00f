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

        public static Vec3d operator -(Vec3d a, Vec3d b) { return new Vec3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
        public static Vec3d operator *(Vec3d a, double s) { return new Vec3d(a.X * s, a.Y * s, a.Z * s); }

        /// <summary>Transforms the point by m (row vector times matrix: translation in row 3).</summary>
        public static Vec3d operator *(Vec3d v, Matrix4d m)
        {
            return new Vec3d(v.X * m.Get(0, 0) + v.Y * m.Get(1, 0) + v.Z * m.Get(2, 0) + m.Get(3, 0),
                             v.X * m.Get(0, 1) + v.Y * m.Get(1, 1) + v.Z * m.Get(2, 1) + m.Get(3, 1),
                             v.X * m.Get(0, 2) + v.Y * m.Get(1, 2) + v.Z * m.Get(2, 2) + m.Get(3, 2));
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", X, Y, Z);
        }
    }
}
