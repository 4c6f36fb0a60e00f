/*
 * Holds four mutable float components. The constructor sets all four at once, and each property
 * reads or writes one of them. No arithmetic, bounds or NaN check is applied, so every value is
 * stored exactly as given.
 */
using System;

namespace Evrevel.Enterprise.Math
{
    public class Vec4
    {
        private float x;
        private float y;
        private float z;
        private float w;

        public Vec4(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public float X
        {
            get { return this.x; }
            set { this.x = value; }
        }

        public float Y
        {
            get { return this.y; }
            set { this.y = value; }
        }

        public float Z
        {
            get { return this.z; }
            set { this.z = value; }
        }

        public float W
        {
            get { return this.w; }
            set { this.w = value; }
        }
    }
}
