/*
 * Holds a serializable, mutable rotation as an axis (X, Y, Z) plus an angle R. Instances come from
 * four explicit components, a copy of another Rotation4, or a Quaternion. For a Quaternion, the
 * scalar part R gives the angle and the rescaled vector part gives the axis.
 */
using System;
namespace Evrevel.Enterprise.Math
{
    [Serializable]
    public class Rotation4
    {
        public override string ToString()
        {
            return string.Format("X:{0:F8} Y:{1:F8} Z:{2:F8} R:{3:F8}", x, y, z, r);
        }

        #region constructor
        /// <summary>
        /// The default is a zero angle about the Z axis (0, 0, 1).
        /// </summary>
        public Rotation4()
        {
            this.x = 0;
            this.y = 0;
            this.z = 1;
            this.r = 0;
        }

        public Rotation4(float x, float y, float z, float r)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.r = r;
        }

        public Rotation4(Rotation4 rotation)
        {
            this.x = rotation.X;
            this.y = rotation.Y;
            this.z = rotation.Z;
            this.r = rotation.R;
        }

        /// <summary>
        /// Treats quaternion.R as the scalar part. Angle = 2·acos(R) in radians, and |R| ≥ 1 is
        /// clamped to a zero angle so Acos never sees an out-of-range value. For example, R =
        /// 0.7071 gives acos = π/4, so the angle is π/2.
        /// </summary>
        public Rotation4(Quaternion quaternion)
        {
            if (System.Math.Abs(quaternion.R) >= 1.0f)
                R = 0.0f;
            else
                R = (float)System.Math.Acos(quaternion.R) * 2.0f;
            // At a zero angle, sin(R/2) is 0, so the division below would blow up; the axis is set
            // to (1, 0, 0) and the method returns early.
            if (R == 0.0) /* identity */
            {
                X = 1.0f;
                Y = 0.0f;
                Z = 0.0f;
                return;
            }

            // Dividing the vector part by sin(angle/2) recovers the axis. For an angle of π/2,
            // sin(π/4) ≈ 0.7071, so inv ≈ 1.414.
            float inv = 1.0f / (float)System.Math.Sin(R / 2.0f);
            X = quaternion.X * inv;
            Y = quaternion.Y * inv;
            Z = quaternion.Z * inv;
        }
        #endregion

        #region properties
        public float X
        {
            get { return x; }
            set { x = value; }
        }
        public float Y
        {
            get { return y; }
            set { y = value; }
        }
        public float Z
        {
            get { return z; }
            set { z = value; }
        }
        public float R
        {
            get { return r; }
            set { r = value; }
        }
        #endregion
        #region data
        private float x;
        private float y;
        private float z;
        private float r;
        #endregion
    };
}
