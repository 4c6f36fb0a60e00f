/*
 * Keeps a 4x4 float matrix in a 16-element row-major array and changes it in place by translation,
 * axis-angle rotation and scaling. Each transform is multiplied in from the left on the rows. With
 * points as row vectors (point times matrix), the newest transform therefore acts first, in the
 * matrix's local space, and translation lives in row 3. The flag field marks a matrix still known
 * to be identity, which lets each operation write its result directly instead of multiplying. The
 * first real change clears the flag, and nothing sets it back on that instance.
 */
namespace Evrevel.Enterprise.Math
{
    public class Matrix4
    {
        /// <summary>
        /// Slot of each element in the array: aRC sits at R*4 + C, e.g. a21 is 2*4+1 = 9, the same
        /// formula Get uses.
        /// </summary>
        private const int a00 = 0;
        private const int a01 = 1;
        private const int a02 = 2;
        private const int a03 = 3;
        private const int a10 = 4;
        private const int a11 = 5;
        private const int a12 = 6;
        private const int a13 = 7;
        private const int a20 = 8;
        private const int a21 = 9;
        private const int a22 = 10;
        private const int a23 = 11;
        private const int a30 = 12;
        private const int a31 = 13;
        private const int a32 = 14;
        private const int a33 = 15;

        private const int IDENTITY = 1;

        /// <summary>
        /// Holds IDENTITY only while the array is exactly the identity; any other value, including
        /// a field's starting 0, sends operations down the general path.
        /// </summary>
        private int flag;

        private float[] elements = new float[16];

        public Matrix4()
        {
            flag = IDENTITY;

            elements[a10] = elements[a20] = elements[a30] = 0.0f;
            elements[a01] = elements[a21] = elements[a31] = 0.0f;
            elements[a02] = elements[a12] = elements[a32] = 0.0f;
            elements[a03] = elements[a13] = elements[a23] = 0.0f;

            elements[a00] = elements[a11] = elements[a22] = elements[a33] = 1.0f;
        }

        /// <summary>
        /// Leaves flag at 0, so operations take the general path even if the copied values form an
        /// identity. Array.CopyTo throws if the source has more than 16 elements, and a shorter
        /// source leaves the remaining slots at zero.
        /// </summary>
        public Matrix4(float[] elementsToCopy)
        {
            elementsToCopy.CopyTo(elements, 0);
        }

        public Matrix4(Matrix4 that)
        {
            this.flag = that.flag;
            that.elements.CopyTo(elements, 0);
        }

        /// <summary>
        /// Row and column are expected in 0..3, e.g. Get(3, 0) returns a30, the x translation.
        /// Nothing checks them separately, so Get(0, 4) reads the same slot as Get(1, 0).
        /// </summary>
        public float Get(int row, int column)
        {
            return elements[row * 4 + column];
        }

        public void Translate(Vec3 vec)
        {
            Translate(vec.X, vec.Y, vec.Z);
        }

        public void Translate(float x, float y, float z)
        {
            // On an identity, translation times identity is the translation itself, so the offsets
            // go straight into row 3; a zero offset leaves both the matrix and its flag as they
            // were.
            if (flag == IDENTITY)
            {
                if ((x != 0) || (y != 0) || (z != 0))
                {
                    elements[a30] = x;
                    elements[a31] = y;
                    elements[a32] = z;
                    
                    flag = 0;
                }
            }
            else
            {
                // Row 3 becomes x*row0 + y*row1 + z*row2 + row3, so the offset follows the current
                // axes. Example: after Scale(2,2,2), Translate(1,0,0) adds 2 to a30.
                elements[a30] += ((x * elements[a00]) + (y * elements[a10]) + (z * elements[a20]));
                elements[a31] += ((x * elements[a01]) + (y * elements[a11]) + (z * elements[a21]));
                elements[a32] += ((x * elements[a02]) + (y * elements[a12]) + (z * elements[a22]));
                elements[a33] += ((x * elements[a03]) + (y * elements[a13]) + (z * elements[a23]));
            }
        }

        public void Rotate(Rotation4 rotation)
        {
            Rotate(rotation.X, rotation.Y, rotation.Z, rotation.R);
        }

        public void Rotate(float x, float y, float z, float r)
        {
            float[] v0 = new float[3];
            float[] v1 = new float[3];
            float[] v2 = new float[3];

            if (r != 0)
            {
                // len first holds the squared axis length, then the factor 1/sqrt of it, e.g. axis
                // (0,0,2) gives 4, then 0.5, then unit axis (0,0,1); r of 0 or a zero axis changes
                // nothing.
                float len = (x * x) + (y * y) + (z * z);
                if (len == 0) return;
                if (len != 1.0)
                {
                    len = (float)(1.0/System.Math.Sqrt(len));
                    x *= len;
                    y *= len;
                    z *= len;
                }

                float c = (float)System.Math.Cos(r);
                float s = (float)System.Math.Sin(r);

                float ic = 1 - c;
                float xx = x * x;
                float yy = y * y;
                float zz = z * z;
                float xy = x * y;
                float xz = x * z;
                float yz = y * z;

                // v0, v1 and v2 are the rows of the 3x3 rotation by r radians. For axis (0,0,1)
                // and r = π/2: c = 0 and s = 1, so v0 = (0,1,0), v1 = (-1,0,0) and v2 = (0,0,1),
                // which turns x into y.
                v0[0] = (ic * xx) + c;
                v0[1] = (ic * xy) + (s * z);
                v0[2] = (ic * xz) - (s * y);

                v1[0] = (ic * xy) - (s * z);
                v1[1] = (ic * yy) + c;
                v1[2] = (ic * yz) + (s * x);

                v2[0] = (ic * xz) + (s * y);
                v2[1] = (ic * yz) - (s * x);
                v2[2] = (ic * zz) + c;

                if (flag == IDENTITY)
                {
                    flag = 0;

                    elements[a00] = v0[0];
                    elements[a01] = v0[1];
                    elements[a02] = v0[2];
                    elements[a10] = v1[0];
                    elements[a11] = v1[1];
                    elements[a12] = v1[2];
                    elements[a20] = v2[0];
                    elements[a21] = v2[1];
                    elements[a22] = v2[2];

                    return;
                }

                // For each column 0..3, rows 0..2 are replaced by the rotation times that column,
                // and row 3 is left alone. New rows 0 and 1 wait in v until row 2's new entry,
                // which still needs their old values, has been computed.
                float[] v = new float[2];

                v[0] = (v0[0] * elements[a00]) + (v0[1] * elements[a10]) + (v0[2] * elements[a20]);
                v[1] = (v1[0] * elements[a00]) + (v1[1] * elements[a10]) + (v1[2] * elements[a20]);
                elements[a20] = (v2[0] * elements[a00]) + (v2[1] * elements[a10]) + (v2[2] * elements[a20]);
                elements[a00] = v[0];
                elements[a10] = v[1];

                v[0] = (v0[0] * elements[a01]) + (v0[1] * elements[a11]) + (v0[2] * elements[a21]);
                v[1] = (v1[0] * elements[a01]) + (v1[1] * elements[a11]) + (v1[2] * elements[a21]);
                elements[a21] = (v2[0] * elements[a01]) + (v2[1] * elements[a11]) + (v2[2] * elements[a21]);
                elements[a01] = v[0];
                elements[a11] = v[1];

                v[0] = (v0[0] * elements[a02]) + (v0[1] * elements[a12]) + (v0[2] * elements[a22]);
                v[1] = (v1[0] * elements[a02]) + (v1[1] * elements[a12]) + (v1[2] * elements[a22]);
                elements[a22] = (v2[0] * elements[a02]) + (v2[1] * elements[a12]) + (v2[2] * elements[a22]);
                elements[a02] = v[0];
                elements[a12] = v[1];

                v[0] = (v0[0] * elements[a03]) + (v0[1] * elements[a13]) + (v0[2] * elements[a23]);
                v[1] = (v1[0] * elements[a03]) + (v1[1] * elements[a13]) + (v1[2] * elements[a23]);
                elements[a23] = (v2[0] * elements[a03]) + (v2[1] * elements[a13]) + (v2[2] * elements[a23]);
                elements[a03] = v[0];
                elements[a13] = v[1];
            }
        }

        public void Scale(Vec3 vec)
        {
            Scale(vec.X, vec.Y, vec.Z);
        }

        public void Scale(float sx, float sy, float sz)
        {
            if (flag == IDENTITY)
            {
                // If all three factors are 1, an identity matrix is left unchanged and keeps its
                // flag.
                if ((sx != 1.0) || (sy != 1.0) || (sz != 1.0))
                {
                    elements[a00] = sx;
                    elements[a11] = sy;
                    elements[a22] = sz;

                    flag = 0;
                }
            }
            else
            {
                // Multiplies rows 0, 1 and 2 by sx, sy and sz, and a factor of exactly 1 skips its
                // row. Example: from identity, Scale(2,1,1) then Scale(3,1,1) leaves a00 = 6.
                if (sx != 1.0)
                {
                    elements[a00] *= sx;
                    elements[a01] *= sx;
                    elements[a02] *= sx;
                    elements[a03] *= sx;
                }

                if (sy != 1.0)
                {
                    elements[a10] *= sy;
                    elements[a11] *= sy;
                    elements[a12] *= sy;
                    elements[a13] *= sy;
                }

                if (sz != 1.0)
                {
                    elements[a20] *= sz;
                    elements[a21] *= sz;
                    elements[a22] *= sz;
                    elements[a23] *= sz;
                }
            }
        }
    }
}
