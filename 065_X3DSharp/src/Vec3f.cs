using System;
using System.Globalization;

namespace X3DSharp
{
    /// <summary>
    /// SFVec3f: a 3D vector or point of floats. A new Vec3f() is unset (NaN in each component) until written.
    /// </summary>
    public class Vec3f
    {
        private float x, y, z;

        public Vec3f() : this(float.NaN, float.NaN, float.NaN) { }

        public Vec3f(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public Vec3f(Vec3f v) : this(v.x, v.y, v.z) { }

        public float X { get { return x; } set { x = value; } }
        public float Y { get { return y; } set { y = value; } }
        public float Z { get { return z; } set { z = value; } }

        /// <summary>Component by axis: 0 = X, 1 = Y, 2 = Z.</summary>
        public float this[int axis]
        {
            get { return axis == 0 ? x : axis == 1 ? y : axis == 2 ? z : throw new IndexOutOfRangeException(); }
            set
            {
                if (axis == 0) x = value;
                else if (axis == 1) y = value;
                else if (axis == 2) z = value;
                else throw new IndexOutOfRangeException();
            }
        }

        /// <summary>The components as { X, Y, Z }.</summary>
        public float[] ToArray()
        {
            return new[] { x, y, z };
        }

        public float Length()
        {
            return (float)Math.Sqrt(x * x + y * y + z * z);
        }

        /// <summary>Scales this vector to unit length (a zero vector stays as it is) and returns it.</summary>
        public Vec3f Normalize()
        {
            float l = Length();
            if (l != 0)
            {
                x /= l;
                y /= l;
                z /= l;
            }
            return this;
        }

        public Vec3f Cross(Vec3f v)
        {
            return Cross(this, v);
        }

        /// <summary>Cosine of the angle between this vector and v.</summary>
        public float CosAngle(Vec3f v)
        {
            return (this * v) / (Length() * v.Length());
        }

        /// <summary>Projection of this point onto the line through a and b.</summary>
        public Vec3f Projection(Vec3f a, Vec3f b)
        {
            Vec3f ab = b - a;
            float len2 = ab * ab;
            if (len2 == 0)
                return new Vec3f(a);
            return a + ab * (((this - a) * ab) / len2);
        }

        /// <summary>Distance from this point to the segment a-b (to the nearer end when the projection falls outside).</summary>
        public float DistanceToSegment(Vec3f a, Vec3f b)
        {
            Vec3f ab = b - a;
            float len2 = ab * ab;
            float t = len2 == 0 ? 0 : ((this - a) * ab) / len2;
            if (t < 0) t = 0;
            else if (t > 1) t = 1;
            return Distance(a + ab * t);
        }

        public float Distance(Vec3f v)
        {
            return (this - v).Length();
        }

        public bool SameCoordinates(Vec3f v, float epsilon)
        {
            return Math.Abs(x - v.x) <= epsilon && Math.Abs(y - v.y) <= epsilon && Math.Abs(z - v.z) <= epsilon;
        }

        public Vec3f PointInBetween(Vec3f v)
        {
            return new Vec3f((x + v.x) / 2, (y + v.y) / 2, (z + v.z) / 2);
        }

        public static Vec3f Cross(Vec3f a, Vec3f b)
        {
            return new Vec3f(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        }

        public static Vec3f operator +(Vec3f a, Vec3f b) { return new Vec3f(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vec3f operator -(Vec3f a, Vec3f b) { return new Vec3f(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vec3f operator -(Vec3f a) { return new Vec3f(-a.x, -a.y, -a.z); }
        public static Vec3f operator *(Vec3f a, float s) { return new Vec3f(a.x * s, a.y * s, a.z * s); }
        public static Vec3f operator *(float s, Vec3f a) { return a * s; }
        public static Vec3f operator /(Vec3f a, float s) { return new Vec3f(a.x / s, a.y / s, a.z / s); }
        /// <summary>Transforms the point by m (row vector times matrix: translation in row 3).</summary>
        public static Vec3f operator *(Vec3f v, Matrix4f m)
        {
            return new Vec3f(v.x * m.Get(0, 0) + v.y * m.Get(1, 0) + v.z * m.Get(2, 0) + m.Get(3, 0),
                             v.x * m.Get(0, 1) + v.y * m.Get(1, 1) + v.z * m.Get(2, 1) + m.Get(3, 1),
                             v.x * m.Get(0, 2) + v.y * m.Get(1, 2) + v.z * m.Get(2, 2) + m.Get(3, 2));
        }
        /// <summary>Dot product.</summary>
        public static float operator *(Vec3f a, Vec3f b) { return a.x * b.x + a.y * b.y + a.z * b.z; }

        /// <summary>X3D text form: "x y z".</summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", x, y, z);
        }
    }
}
