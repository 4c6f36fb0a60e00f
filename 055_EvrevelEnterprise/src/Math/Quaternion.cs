/*
 * Quaternion for 3D rotations, stored as vector part x, y, z and scalar r, with the identity
 * (0,0,0,1) as its default. It can be copied or built from an axis-angle Rotation4. The * operator
 * combines two quaternions by the Hamilton product, which composes their rotations.
 */
using System;

namespace Evrevel.Enterprise.Math
{
    public class Quaternion
    {
        float x;
        float y;
        float z;
        float r;

        public Quaternion()
        {
            this.x = 0.0f;
            this.y = 0.0f;
            this.z = 0.0f;
            this.r = 1.0f;
        }

        public Quaternion(Quaternion other)
        {
            this.X = other.X;
            this.Y = other.Y;
            this.Z = other.Z;
            this.R = other.R;
        }

        /// <summary>
        /// Normalizes the axis first, so its length does not matter, and takes the angle in radians
        /// and halves it. Example: axis (0,0,2) with angle π becomes axis (0,0,1); sin(π/2)=1 and
        /// cos(π/2)=0, giving (0,0,1,0).
        /// </summary>
        public Quaternion(Rotation4 rotation)
        {
            Vec3 a = new Vec3(rotation.X, rotation.Y, rotation.Z);
            a.Normalize();

            float sinus = (float)System.Math.Sin(0.5 * rotation.R);
            float cosinus = (float)System.Math.Cos(0.5 * rotation.R);

            X = sinus * a.X;
            Y = sinus * a.Y;
            Z = sinus * a.Z;
            R = cosinus;
        }

        /// <summary>
        /// Returns quaternion1 * quaternion2 as a new object and leaves both operands unchanged.
        /// Order matters: with i=(1,0,0,0) and j=(0,1,0,0), i*j gives (0,0,1,0) while j*i gives
        /// (0,0,-1,0).
        /// </summary>
        public static Quaternion operator *(Quaternion quaternion1, Quaternion quaternion2)
        {
            Quaternion result = new Quaternion(quaternion1);

            // The new vector part goes into temp first because the scalar line below still needs
            // the old X, Y and Z of result. Writing them in place would spoil R.
            float[] temp = new float[3];

            temp[0] = result.R * quaternion2.X + result.X * quaternion2.R + result.Y * quaternion2.Z - result.Z * quaternion2.Y;
            temp[1] = result.R * quaternion2.Y + result.Y * quaternion2.R + result.Z * quaternion2.X - result.X * quaternion2.Z;
            temp[2] = result.R * quaternion2.Z + result.Z * quaternion2.R + result.X * quaternion2.Y - result.Y * quaternion2.X;

            result.R = result.R * quaternion2.R - result.X * quaternion2.X - result.Y * quaternion2.Y - result.Z * quaternion2.Z;
            result.X = temp[0];
            result.Y = temp[1];
            result.Z = temp[2];

            return result;
        }

        public float X
        {
            set
            {
                x = value;
            }
            get
            {
                return x;
            }
        }

        public float Y
        {
            set
            {
                y = value;
            }
            get
            {
                return y;
            }
        }

        public float Z
        {
            set
            {
                z = value;
            }
            get
            {
                return z;
            }
        }

        public float R
        {
            set
            {
                r = value;
            }
            get
            {
                return r;
            }
        }
    }
}
