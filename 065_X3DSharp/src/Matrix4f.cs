/*
 * A single-precision 4×4 matrix with the same layout and rules as Matrix4d: entries stored row by
 * row, translation in the bottom row, and an identity flag that lets the Pre* methods write
 * entries directly. PreTranslate, PreRotate and PreScale multiply their transform onto the left,
 * and Multiply multiplies onto the right, all in place. It adds a constructor that narrows a
 * Matrix4d to float, and a Scale method that scales only the translation row. IndexedFaceSet keeps
 * one of these as its TransformationMatrix.
 */
using System;
using System.Collections.Generic;

namespace X3DSharp
{
    public class Matrix4f
    {
        /// <summary>
        /// flag equals IDENTITY only while the entries are known to form the identity. Every
        /// constructor except the default one and the copy constructor leaves it at 0, which means
        /// general. elements holds the 16 entries row by row.
        /// </summary>
        private int flag; private float[] elements = new float[16];
        // elements indeces 
        private const int a00 = 0;	private const int a01 = 1;	private const int a02 = 2;	private const int a03 = 3;
        /// <summary>
        /// Each name maps row r, column c to index r*4 + c; for example, a32 is element 14, the z
        /// translation.
        /// </summary>
        private const int a10 = 4;	private const int a11 = 5;	private const int a12 = 6;	private const int a13 = 7;
        private const int a20 = 8;	private const int a21 = 9;	private const int a22 = 10;	private const int a23 = 11;
        private const int a30 = 12;	private const int a31 = 13;	private const int a32 = 14;	private const int a33 = 15;
        private const int IDENTITY = 1;
        //---------------------------------------------------------
        /// <summary>
        /// Matrix4f default constructor
        /// Inits matrix with the identity matrix
        /// </summary>
        public Matrix4f()
        {
            // Every entry is written explicitly, so the flag and the array agree from the start.
            this.flag = IDENTITY;
            this.elements[a10] = this.elements[a20] = this.elements[a30] = 0;
            this.elements[a01] = this.elements[a21] = this.elements[a31] = 0;
            this.elements[a02] = this.elements[a12] = this.elements[a32] = 0;
            this.elements[a03] = this.elements[a13] = this.elements[a23] = 0;
            this.elements[a00] = this.elements[a11] = this.elements[a22] = this.elements[a33] = 1;
        }
        //---------------------------------------------------------
        /// <summary>
        /// Creates matrix4f with given elements
        /// </summary>
        public Matrix4f(float[] elementsToCopy)
        {
            // The flag stays 0, so even an identity array is treated as general. More than 16
            // values throws; fewer leave the trailing entries at 0.
            elementsToCopy.CopyTo(this.elements, 0);	
        }
        //---------------------------------------------------------
        /// <summary>
        /// Copy constructor for Matrix4f
        /// </summary>
        public Matrix4f(Matrix4f  that)
        {
            // Copies the flag and the entries, so later changes to either matrix do not affect the
            // other.
            this.flag = that.flag;	
            that.elements.CopyTo(this.elements, 0);
        }
        //---------------------------------------------------------
        //---------------------------------------------------------
        /// <summary>
        /// Copy constructor for Matrix4f
        /// </summary>
        public Matrix4f(Matrix4d that)
        {
            // Narrows each double entry to float. The flag stays 0, so an identity source takes
            // the general branches later. Those branches give the same values for an identity,
            // just without the shortcut.
            for (int i = 0; i < that.Get().Length; i++)
            {
                // that.Get() returns the source's own array, so every call reads the same 16
                // values.
                this.elements[i] = (float)that.Get()[i];
            }

        }
        //---------------------------------------------------------
        // ===============================================================	
        // Transformation functions
        // ===============================================================	
        /// <summary>
        /// Get the given coloumn
        /// </summary>
        public float Get(int row, int column)
        {
            // Row-major lookup: for example, Get(3, 1) reads element 13, the y translation.
            return this.elements[row * 4 + column];
        }
        //----------------------------------------------------------------	
        /// <summary>
        /// preTranslate Matrix of the form
        /// 1  0  0  x
        /// 0  1  0  y
        /// 0  0  1  z
        /// 0  0  0  1
        /// </summary>
        public void PreTranslate(Vec3f  vec)
        {
            // Forwards the vector's components to the float overload below.
            this.PreTranslate(vec.X, vec.Y, vec.Z);	
        }
        //----------------------------------------------------------------	
        /// <summary>
        /// preTranslate Matrix of the form
        /// 1  0  0  x
        /// 0  1  0  y
        /// 0  0  1  z
        /// 0  0  0  1
        /// </summary>
        public void PreTranslate(float x, float  y, float  z)	
        {
            // Identity shortcut: x, y, z go straight into the bottom row. An all-zero offset
            // leaves the flag set.
            if (this.flag == IDENTITY)
            {
                if (x != 0.0 || y != 0.0 || z != 0.0)
                {
                    this.elements[a30] = x;
                    this.elements[a31] = y;
                    this.elements[a32] = z;
                    this.flag = 0;

                }
            }
            else
            {
                // General case computes T * M with the offset in T's bottom row. Only row 3
                // changes, gaining x·row0 + y·row1 + z·row2. For example, a matrix scaled by 3 and
                // offset (0,1,0) gets row 3 = (0,3,0,1).
                this.elements[a30] += x * this.elements[a00] + y * this.elements[a10] + z * this.elements[a20];
                this.elements[a31] += x * this.elements[a01] + y * this.elements[a11] + z * this.elements[a21];
                this.elements[a32] += x * this.elements[a02] + y * this.elements[a12] + z * this.elements[a22];
                // a33 moves only when column 3 of rows 0–2 is non-zero.
                this.elements[a33] += x * this.elements[a03] + y * this.elements[a13] + z * this.elements[a23];
            }			
        }
        //----------------------------------------------------------------
        /// <summary>
        /// Pretransform matrix4f with rot4f
        /// </summary>
        public void PreRotate(Rotation4f rot)
        {
            this.PreRotate(rot.X, rot.Y, rot.Z, rot.R);
        }
        //----------------------------------------------------------------
        /// <summary>
        /// Transforms with given floats
        /// </summary>
        public void PreRotate(float x, float y, float z, float r)
        {
            float magnitude;		// magnitude
            float sinr;				// sine of rotation
            float cosr;				// cosine of rotation
            float _cos1;			// 1 minus cosine of rotation
            float xy, xz;			// temporaries
            float yz;				// temporaries
            float xSq, ySq, zSq; 	// temporaries			
            float[] l00;		// rows of rotation matrix
            float[] l10;		// rows of rotation matrix
            float[] l20;		// rows of rotation matrix
            // Angle 0 returns at once with the matrix unchanged. r is in radians.
            if (r != 0.0)
            {
                magnitude = x * x  +  y * y  +  z * z;
                // A zero axis cannot be normalised, so the call is ignored.
                if (magnitude == 0.0) return;				
                // The comparison is exact, so an axis with squared length 1 within rounding is
                // still rescaled; for example, (3,0,4) has squared length 25 and becomes
                // (0.6,0,0.8).
                if (magnitude != 1.0) 
                { magnitude = 1.0f / (float)Math.Sqrt(magnitude);
                    x *= magnitude;
                    y *= magnitude;  
                    z *= magnitude; }
                cosr = (float)Math.Cos(r); 
                sinr = (float)Math.Sin(r);
                _cos1 = 1f - cosr;
                // The squares and pair products are reused across several of the nine entries
                // below.
                xSq = x * x; ySq = y*y; zSq = z*z;  xy = x*y; xz = x*z;  yz = y*z;
                // Set up the rotation matrix
                l00 = new float[3] { (_cos1 * xSq + cosr), (_cos1 * xy + sinr * z), (_cos1 * xz - sinr * y) };
                // Together with the rows around it, this forms the 3×3 rotation R for the
                // normalised axis. For example, axis (1,0,0) with r = π gives rows (1,0,0),
                // (0,-1,0), (0,0,-1), within float rounding.
                l10 = new float[3] { (_cos1 * xy - sinr * z), (_cos1 * ySq + cosr), (_cos1 * yz + sinr * x)};
                l20 = new float[3] { (_cos1 * xz + sinr * y), (_cos1 * yz - sinr * x), (_cos1 * zSq + cosr)};				
                // Identity shortcut: R fills the upper-left 3×3, and the translation row and
                // column 3 keep their identity values.
                if (this.flag == IDENTITY)
                {
                    this.flag = 0;
                    this.elements[a00] = l00[0];
                    this.elements[a01] = l00[1];
                    this.elements[a02] = l00[2];
                    
                    this.elements[a10] = l10[0];
                    this.elements[a11] = l10[1];
                    this.elements[a12] = l10[2];
                    
                    this.elements[a20] = l20[0];
                    this.elements[a21] = l20[1];
                    this.elements[a22] = l20[2];						
                }
                else
                {
                    // General case computes R * M for rows 0–2, column by column; row 3 keeps its
                    // values. The new row-0 and row-1 entries of a column wait in multi until the
                    // row-2 entry has been computed from the old values. Writing any of them
                    // earlier would feed a new value into the remaining sums.
                    float[] multi = {0,0};
                    
                    // A = {111...} {a00, a01, a02}
                    multi[0] = l00[0]*this.elements[a00]+l00[1]*this.elements[a10]+l00[2]*this.elements[a20];
                    // B = {222...} {a10, a11, a12}
                    multi[1] = l10[0]*this.elements[a00]+l10[1]*this.elements[a10]+l10[2]*this.elements[a20];
                    // C = {333...} {a20, a21, a22}
                    this.elements[a20] = l20[0]*this.elements[a00]+l20[1]*this.elements[a10]+l20[2]*this.elements[a20];
                    // remember A and B
                    this.elements[a00] = multi[0];
                    this.elements[a10] = multi[1];
                    
                    // repeat for all columns of matrix
                    multi[0] = l00[0]*this.elements[a01]+l00[1]*this.elements[a11]+l00[2]*this.elements[a21];
                    multi[1] = l10[0]*this.elements[a01]+l10[1]*this.elements[a11]+l10[2]*this.elements[a21];
                    this.elements[a21] = l20[0]*this.elements[a01]+l20[1]*this.elements[a11]+l20[2]*this.elements[a21];
                    this.elements[a01] = multi[0];
                    this.elements[a11] = multi[1];

                    multi[0] = l00[0]*this.elements[a02]+l00[1]*this.elements[a12]+l00[2]*this.elements[a22];
                    multi[1] = l10[0]*this.elements[a02]+l10[1]*this.elements[a12]+l10[2]*this.elements[a22];
                    this.elements[a22] = l20[0]*this.elements[a02]+l20[1]*this.elements[a12]+l20[2]*this.elements[a22];
                    this.elements[a02] = multi[0];
                    this.elements[a12] = multi[1];

                    // Column 3 is rotated as well, so entries a03, a13 and a23 follow the same
                    // rule.
                    multi[0] = l00[0]*this.elements[a03]+l00[1]*this.elements[a13]+l00[2]*this.elements[a23];
                    multi[1] = l10[0]*this.elements[a03]+l10[1]*this.elements[a13]+l10[2]*this.elements[a23];
                    this.elements[a23] = l20[0]*this.elements[a03]+l20[1]*this.elements[a13]+l20[2]*this.elements[a23];
                    this.elements[a03] = multi[0];
                    this.elements[a13] = multi[1];
                }
            }			
        }
        //----------------------------------------------------------------
        /// <summary>
        /// Pretransform matrix4f with scale4f
        /// </summary>
        public void PreScale(Vec3f vec)
        {
            // Forwards the vector's components to the float overload below.
            PreScale(vec.X, vec.Y, vec.Z);
        }
        //----------------------------------------------------------------
        /// <summary>
        /// Pretransform with given floats
        /// </summary>
        public void PreScale(float  sx, float  sy, float  sz)
        {
            if (this.flag == IDENTITY)
            {
                // Only all three factors being one keeps the identity; otherwise the diagonal is
                // set directly, e.g. (2,1,1) gives diag 2,1,1,1.
                if(sx != 1.0 || sy != 1.0 || sz != 1.0)
                {
                    this.elements[a00] = sx;
                    this.elements[a11] = sy;
                    this.elements[a22] = sz;
                    this.flag = 0;
                }							
            }
            else
            {
                // General case computes S * M: each of rows 0–2 is multiplied by its factor, and
                // the translation row stays. A factor of exactly 1 leaves its row alone. For
                // example, sz = 0.5 halves a20 through a23.
                if (sx != 1.0)
                { this.elements[a00] *= sx; this.elements[a01] *= sx; this.elements[a02] *= sx; this.elements[a03] *= sx; }
                if (sy != 1.0) 
                { this.elements[a10] *= sy; this.elements[a11] *= sy; this.elements[a12] *= sy; this.elements[a13] *= sy; }
                if (sz != 1.0) 
                { this.elements[a20] *= sz; this.elements[a21] *= sz; this.elements[a22] *= sz; this.elements[a23] *= sz; }
            }
        }
        //----------------------------------------------------------------
        // ===============================================================	
        // Matrix functions
        // ===============================================================
        public float[] Get()	
        {
            // Returns the internal array itself. Writing through it changes this matrix and
            // bypasses the flag.
            return this.elements;	
        }
        //----------------------------------------------------------------
        /// <summary>
        /// Post-multiply matrix4f with given Matrix4f
        /// after multiplication matrix4f is stored in matrix4f
        /// </summary>
        public Matrix4f Multiply(Matrix4f mat)
        {
            // Computes this * mat in place, row by row. A new row needs only the same old row of
            // this plus all of mat. So the new columns 0–2 wait in multi while column 3 is written
            // at once, its right-hand side evaluated from the old row. mat is read throughout, so
            // it is expected to be a different instance from this.
            float[] multi = {0,0,0};
                    
            multi[0] = this.elements[a00]*mat.elements[a00]+this.elements[a01]*mat.elements[a10]+this.elements[a02]*mat.elements[a20]+this.elements[a03]*mat.elements[a30];
            multi[1] = this.elements[a00]*mat.elements[a01]+this.elements[a01]*mat.elements[a11]+this.elements[a02]*mat.elements[a21]+this.elements[a03]*mat.elements[a31];
            multi[2] = this.elements[a00]*mat.elements[a02]+this.elements[a01]*mat.elements[a12]+this.elements[a02]*mat.elements[a22]+this.elements[a03]*mat.elements[a32];
            this.elements[a03] = this.elements[a00]*mat.elements[a03]+this.elements[a01]*mat.elements[a13]+this.elements[a02]*mat.elements[a23]+this.elements[a03]*mat.elements[a33];
            this.elements[a00] = multi[0];
            this.elements[a01] = multi[1];
            this.elements[a02] = multi[2];

            multi[0] = this.elements[a10]*mat.elements[a00]+this.elements[a11]*mat.elements[a10]+this.elements[a12]*mat.elements[a20]+this.elements[a13]*mat.elements[a30];
            multi[1] = this.elements[a10]*mat.elements[a01]+this.elements[a11]*mat.elements[a11]+this.elements[a12]*mat.elements[a21]+this.elements[a13]*mat.elements[a31];
            multi[2] = this.elements[a10]*mat.elements[a02]+this.elements[a11]*mat.elements[a12]+this.elements[a12]*mat.elements[a22]+this.elements[a13]*mat.elements[a32];
            this.elements[a13] = this.elements[a10]*mat.elements[a03]+this.elements[a11]*mat.elements[a13]+this.elements[a12]*mat.elements[a23]+this.elements[a13]*mat.elements[a33];
            this.elements[a10] = multi[0];
            this.elements[a11] = multi[1];
            this.elements[a12] = multi[2];
	
            multi[0] = this.elements[a20]*mat.elements[a00]+this.elements[a21]*mat.elements[a10]+this.elements[a22]*mat.elements[a20]+this.elements[a23]*mat.elements[a30];
            multi[1] = this.elements[a20]*mat.elements[a01]+this.elements[a21]*mat.elements[a11]+this.elements[a22]*mat.elements[a21]+this.elements[a23]*mat.elements[a31];
            multi[2] = this.elements[a20]*mat.elements[a02]+this.elements[a21]*mat.elements[a12]+this.elements[a22]*mat.elements[a22]+this.elements[a23]*mat.elements[a32];
            this.elements[a23] = this.elements[a20]*mat.elements[a03]+this.elements[a21]*mat.elements[a13]+this.elements[a22]*mat.elements[a23]+this.elements[a23]*mat.elements[a33];
            this.elements[a20] = multi[0];
            this.elements[a21] = multi[1];
            this.elements[a22] = multi[2];
            
            multi[0] = this.elements[a30]*mat.elements[a00]+this.elements[a31]*mat.elements[a10]+this.elements[a32]*mat.elements[a20]+this.elements[a33]*mat.elements[a30];
            multi[1] = this.elements[a30]*mat.elements[a01]+this.elements[a31]*mat.elements[a11]+this.elements[a32]*mat.elements[a21]+this.elements[a33]*mat.elements[a31];
            multi[2] = this.elements[a30]*mat.elements[a02]+this.elements[a31]*mat.elements[a12]+this.elements[a32]*mat.elements[a22]+this.elements[a33]*mat.elements[a32];
            this.elements[a33] = this.elements[a30]*mat.elements[a03]+this.elements[a31]*mat.elements[a13]+this.elements[a32]*mat.elements[a23]+this.elements[a33]*mat.elements[a33];
            this.elements[a30] = multi[0];
            this.elements[a31] = multi[1];
            this.elements[a32] = multi[2];

            // After any product the matrix is treated as general, even if it is still the
            // identity.
            this.flag = 0;
            // Returns this to allow chaining; for example, a.Multiply(b).Multiply(c) leaves a·b·c
            // in a.
            return this;
		}
		//----------------------------------------------------------------		
		/// <summary>
		/// Multiplies matrix with given float
		/// </summary>
		public void Scale(float  val)
		{
			// Scales only the translation entries a30, a31 and a32; the 3×3 part and a33 stay as
			// they are, and the flag is unchanged. For example, translation (1,2,3) with val 2
			// becomes (2,4,6).
			this.elements[a30]*=val;	
            this.elements[a31]*=val;
			this.elements[a32]*=val;	
		}
	}
}
