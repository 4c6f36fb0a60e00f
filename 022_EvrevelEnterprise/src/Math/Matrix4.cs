/*
 * Keeps a 4x4 float matrix in a 16-element row-major array with the translation in the bottom row,
 * and changes it in place through translate, axis-angle rotate and scale calls. Each call
 * premultiplies the current matrix by its own transform. With row vectors multiplied on the left,
 * the most recent call therefore acts on a point first. An identity flag lets the first call on a
 * fresh matrix write its values straight into the array instead of multiplying. The Vec3 and
 * Rotation4 overloads only unpack their components into the float versions.
 */
using System;
using System.Collections.Generic;

namespace Evrevel.Enterprise.Math
{
    public class Matrix4
    {
        /// <summary>
        /// Index of each entry in elements, named by row then column: aRC sits at R * 4 + C, so a30
        /// to a32 (12 to 14) hold the translation.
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

        /// <summary>
        /// Value of flag while the matrix is known to be identity; every other state uses 0, and
        /// nothing sets it back to IDENTITY once it is cleared.
        /// </summary>
        private const int IDENTITY = 1;

        private int flag;
        /// <summary>
        /// Row-major storage; Get reads it with the same row * 4 + column layout as the index
        /// constants.
        /// </summary>
        private float[] elements = new float[16];

        /// <summary>
        /// Builds the identity matrix and marks it with IDENTITY so the first transform takes the
        /// direct-write path.
        /// </summary>
        public Matrix4()
        {
            flag = IDENTITY;

            elements[a10] = elements[a20] = elements[a30] = 0;
            elements[a01] = elements[a21] = elements[a31] = 0;
            elements[a02] = elements[a12] = elements[a32] = 0;
            elements[a03] = elements[a13] = elements[a23] = 0;

            elements[a00] = elements[a11] = elements[a22] = elements[a33] = 1;
        }

        /// <summary>
        /// Copies the source row by row into the 16 slots. flag stays 0, so every later operation
        /// uses the general multiply path even if the values form an identity. A source longer than
        /// 16 elements makes CopyTo throw; a shorter one leaves the remaining entries at 0.
        /// </summary>
        public Matrix4(float[] elementsToCopy)
        {
            elementsToCopy.CopyTo(elements, 0);
        }

        /// <summary>
        /// Copies both the values and the identity flag, so the new matrix has its own array and
        /// keeps the fast path when that was identity.
        /// </summary>
        public Matrix4(Matrix4 that)
        {
            flag = that.flag;
            that.elements.CopyTo(elements, 0);
        }

        /// <summary>
        /// Only the combined index is bounded: row 0, column 5 reads index 5, which is row 1,
        /// column 1, and an index outside 0 to 15 throws IndexOutOfRangeException.
        /// </summary>
        public float Get(int row, int column)
        {
            return elements[row * 4 + column];
        }

		public void Translate(Vec3 vec)
		{
			Translate(vec.X, vec.Y, vec.Z);
		}

        /// <summary>
        /// Premultiplies by a translation matrix: row 3 gains x times row 0 plus y times row 1 plus
        /// z times row 2. Example: after Scale(2, 1, 1) a00 is 2, so Translate(1, 0, 0) then adds 2
        /// to a30.
        /// </summary>
        public void Translate(float x, float y, float z)
        {
            if (flag == IDENTITY)
            {
                // A zero offset leaves the matrix flagged as identity. Otherwise rows 0 to 2 are
                // still identity, so the general formula would give exactly (x, y, z) in row 3,
                // and the values can be written directly.
                if (x != 0 || y != 0 || z != 0)
                {
                    // Translate our identity matrix and set the flag to OTHER
                    elements[a30] = x;
                    elements[a31] = y;
                    elements[a32] = z;

                    flag = 0;
                }
            }
            else
            {
                // Deal with any values that might NOT be 0
                elements[a30] += (x * elements[a00] + y * elements[a10] + z * elements[a20]);
                elements[a31] += (x * elements[a01] + y * elements[a11] + z * elements[a21]);
                elements[a32] += (x * elements[a02] + y * elements[a12] + z * elements[a22]);
                // Column 3 is updated too, so a last column other than (0, 0, 0, 1) is still
                // carried through the product.
                elements[a33] += (x * elements[a03] + y * elements[a13] + z * elements[a23]);
            }
        }

        public void Rotate(Rotation4 rotation)
        {
            Rotate(rotation.X, rotation.Y, rotation.Z, rotation.R);
        }

        /// <summary>
        /// Rotates by r radians about the axis (x, y, z) by premultiplying with an axis-angle
        /// rotation. Only rows 0 to 2 change, so row 3 and any translation in it stay as they are;
        /// a zero angle returns at once.
        /// </summary>
        public void Rotate(float x, float y, float z, float r)
        {
            // If there is a Rotation
            if (r != 0)
            {
                // Normalize the axis vector
                float lengthSquared = x * x + y * y + z * z;
                // A zero-length axis has no direction, so the call is ignored instead of dividing
                // by zero.
                if (lengthSquared == 0) return;
                // Skips the square root when the axis is already unit length, compared exactly.
                if (lengthSquared != 1)
                {
                    float inverseLength = 1 / (float)System.Math.Sqrt(lengthSquared);
                    x *= inverseLength;
                    y *= inverseLength;
                    z *= inverseLength;
                }

                // Compute the trigonometry for the Rotation
                float c = (float)System.Math.Cos(r);
                float s = (float)System.Math.Sin(r);
                float t = 1 - c;

                // Compute the Rotation components
                float txx = t * x * x;
                float tyy = t * y * y;
                float tzz = t * z * z;
                float txy = t * x * y;
                float txz = t * x * z;
                float tyz = t * y * z;

                // Compute the Rotation matrix
                float[] r00r10r20 = new float[] { txx + c, txy + s * z, txz - s * y };
                float[] r01r11r21 = new float[] { txy - s * z, tyy + c, tyz + s * x };
                float[] r02r12r22 = new float[] { txz + s * y, tyz - s * x, tzz + c };

                // If the current matrix is an IDENTITY matrix
                if (flag == IDENTITY)
                {
                    // Set the flag to OTHER
                    flag = 0;

                    // Copy the Rotation matrix into this matrix
                    elements[a00] = r00r10r20[0];
                    elements[a01] = r00r10r20[1];
                    elements[a02] = r00r10r20[2];
                    elements[a10] = r01r11r21[0];
                    elements[a11] = r01r11r21[1];
                    elements[a12] = r01r11r21[2];
                    elements[a20] = r02r12r22[0];
                    elements[a21] = r02r12r22[1];
                    elements[a22] = r02r12r22[2];
                }
                else
                {
                    // else, the current matrix is NOT an IDENTITY matrix
                    // Multiply the current matrix by the Rotation matrix
                    float[] tmp = new float[2];
                    // For each column j, the new entries in rows 0 to 2 are the rotation rows
                    // dotted with the old column (a0j, a1j, a2j). tmp holds the new row 0 and row
                    // 1 values until the new row 2 value, which still needs the old a0j and a1j,
                    // has been written. Writing a0j first would corrupt that value.
                    tmp[0] = r00r10r20[0] * elements[a00] + r00r10r20[1] * elements[a10] + r00r10r20[2] * elements[a20];
                    tmp[1] = r01r11r21[0] * elements[a00] + r01r11r21[1] * elements[a10] + r01r11r21[2] * elements[a20];
                    elements[a20] = r02r12r22[0] * elements[a00] + r02r12r22[1] * elements[a10] + r02r12r22[2] * elements[a20];
                    elements[a00] = tmp[0];
                    elements[a10] = tmp[1];
                    tmp[0] = r00r10r20[0] * elements[a01] + r00r10r20[1] * elements[a11] + r00r10r20[2] * elements[a21];
                    tmp[1] = r01r11r21[0] * elements[a01] + r01r11r21[1] * elements[a11] + r01r11r21[2] * elements[a21];
                    elements[a21] = r02r12r22[0] * elements[a01] + r02r12r22[1] * elements[a11] + r02r12r22[2] * elements[a21];
                    elements[a01] = tmp[0];
                    elements[a11] = tmp[1];
                    tmp[0] = r00r10r20[0] * elements[a02] + r00r10r20[1] * elements[a12] + r00r10r20[2] * elements[a22];
                    tmp[1] = r01r11r21[0] * elements[a02] + r01r11r21[1] * elements[a12] + r01r11r21[2] * elements[a22];
                    elements[a22] = r02r12r22[0] * elements[a02] + r02r12r22[1] * elements[a12] + r02r12r22[2] * elements[a22];
                    elements[a02] = tmp[0];
                    elements[a12] = tmp[1];
                    // Column 3 is rotated as well, matching a full 4x4 product whose rotation has
                    // (0, 0, 0, 1) as its last row and column.
                    tmp[0] = r00r10r20[0] * elements[a03] + r00r10r20[1] * elements[a13] + r00r10r20[2] * elements[a23];
                    tmp[1] = r01r11r21[0] * elements[a03] + r01r11r21[1] * elements[a13] + r01r11r21[2] * elements[a23];
                    elements[a23] = r02r12r22[0] * elements[a03] + r02r12r22[1] * elements[a13] + r02r12r22[2] * elements[a23];
                    elements[a03] = tmp[0];
                    elements[a13] = tmp[1];
                }
            }
        }

		public void Scale(Vec3 vec)
		{
			Scale(vec.X, vec.Y, vec.Z);
		}

        /// <summary>
        /// Premultiplies by a diagonal scale matrix: row 0 is multiplied by sx, row 1 by sy and row
        /// 2 by sz, while row 3 keeps its translation.
        /// </summary>
        public void Scale(float sx, float sy, float sz)
        {
            // In the identity case, the unit test means Scale(1, 1, 1) leaves the matrix as
            // identity. Any other component, zero included, is written.
            if (flag == IDENTITY)
            {
                if (sx != 1.0f || sy != 1.0f || sz != 1.0f)
                {
                    // Scale our identity matrix and set the flag to OTHER
                    elements[a00] = sx;
                    elements[a11] = sy;
                    elements[a22] = sz;

                    flag = 0;
                }
            }
            else
            {
                // Multiple each element with the correct scaling value
                if (sx != 1.0f)
                {
                    // A factor of exactly 1.0f skips its row because multiplying by it would
                    // change nothing.
                    elements[a00] *= sx;
                    elements[a01] *= sx;
                    elements[a02] *= sx;
                    elements[a03] *= sx;
                }
                if (sy != 1.0f)
                {
                    elements[a10] *= sy;
                    elements[a11] *= sy;
                    elements[a12] *= sy;
                    elements[a13] *= sy;
                }
                if (sz != 1.0f)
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
