using System;

namespace Evrevel.Enterprise.Math
{
    /// <summary>
    /// Class to describe a quaternion. A quaternion is considered an alternative
    /// to rotations, mostly used when it comes to interpolations.
    /// </summary>
    public class Quaternion
    {
        /// <summary>
        /// The X-axis of the quaternion.
        /// </summary>
        private float x;

        /// <summary>
        /// The Y-axis of the quaternion.
        /// </summary>
        private float y;

        /// <summary>
        /// The Z-axis of the quaternion;
        /// </summary>
        private float z;

        /// <summary>
        /// The R-angle of the quaternion. The angle is measured in radians.
        /// </summary>
        private float r;

        /// <summary>
        /// Constructs a standard quaternion
        /// </summary>
        public Quaternion()
        {
            // The zero axis part with R at 1 is the identity, so multiplying by it leaves the
            // other quaternion unchanged.
            x   = 0.0f;
            y   = 0.0f;
            z   = 0.0f;
            r   = 1.0f;
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="other">The other quaternion</param>
        public Quaternion (Quaternion other)
        {
            x = other.X;
            y = other.Y;
            z = other.Z;
            // The copy goes through the R property while X, Y and Z go to the fields; the effect
            // is the same.
            R = other.R;
        }

        /// <summary>
        /// Constructs a quaternion from a 4-dimensional rotation-object.
        /// </summary>
        /// <param name="rotation">The rotation to construct the quaternion from</param>
        public Quaternion (Rotation4 rotation)
        {
            Vec3 axis   = new Vec3(rotation.X, rotation.Y, rotation.Z);
            // The axis is normalised first so the result has unit length for any axis length; a
            // zero axis has no direction to normalise.
            axis.Normalize();

            // Half-angle form: for R = pi, factor = sin(pi/2) = 1 and w = cos(pi/2) = 0, giving a
            // half-turn about the axis.
            float factor =     (float)System.Math.Sin(0.5f * rotation.R);
            float w      =     (float)System.Math.Cos(0.5f * rotation.R);

            X            =     factor * axis.X;
            Y            =     factor * axis.Y;
            Z            =     factor * axis.Z;
            R            =     w;
        }

        /// <summary>
        /// Multiplication of two quaternions. Order may matter, depending on context.
        /// </summary>
        /// <param name="quaternion1">The first quaternion of the multiplication</param>
        /// <param name="quaternion2">The second quaternion</param>
        /// <returns>A quaternion representing the result of the multiplication</returns>
        public static Quaternion operator * (Quaternion quaternion1, Quaternion quaternion2)
        {
            // The result starts as a copy of the first operand, so neither input is modified.
            Quaternion qResult =    new Quaternion(quaternion1);

            // The new X, Y, Z go into temp first because the R formula below still needs the
            // original X, Y, Z of qResult.
            float[] temp =       new float[3];

            // Hamilton product, vector part: r1*v2 + r2*v1 + v1 x v2; the cross term makes a*b
            // differ from b*a.
            temp[0] =              qResult.R * quaternion2.X +
                                 qResult.X * quaternion2.R +
                                 qResult.Y * quaternion2.Z -
                                 qResult.Z * quaternion2.Y;

            temp[1] =              qResult.R * quaternion2.Y +
                                 qResult.Y * quaternion2.R +
                                 qResult.Z * quaternion2.X -
                                 qResult.X * quaternion2.Z;

            temp[2] =              qResult.R * quaternion2.Z +
                                 qResult.Z * quaternion2.R +
                                 qResult.X * quaternion2.Y -
                                 qResult.Y * quaternion2.X;

            // Scalar part: r1*r2 minus the dot product of the two vector parts.
            qResult.R =            qResult.R * quaternion2.R -
                                 qResult.X * quaternion2.X -
                                 qResult.Y * quaternion2.Y -
                                 qResult.Z * quaternion2.Z;

            // Written only after R is computed so that R used the original components.
            qResult.X =            temp[0];
            qResult.Y =            temp[1];
            qResult.Z =            temp[2];

            return qResult;
        }

        /// <summary>
        /// The X-component of the quaternion.
        /// </summary>
        public float X
        {
            get     { return x; }
            set     { x = value; }
        }

        /// <summary>
        /// The Y-component of the quaternion.
        /// </summary>
        public float Y
        {
            get     { return y; }
            set     { y = value; }
        }

        /// <summary>
        /// The Z-component of the quaternion.
        /// </summary>
        public float Z
        {
            get     { return z; }
            set     { z = value; }
        }

        /// <summary>
        /// The R-component of the quaternion
        /// </summary>
        public float R
        {
            get     { return r; }
            set     { r = value; }
        }
    }
}
