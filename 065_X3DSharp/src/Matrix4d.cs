/*
 * A 4×4 double matrix stored row by row in a 16-element array, with the translation kept in the
 * bottom row (elements 12–14). The Pre* methods multiply a translation, rotation or scale onto the
 * left of the current matrix, so the new step is applied before the existing transform. Multiply
 * instead multiplies another matrix onto the right. An identity flag, set only by the default
 * constructor and copied by the copy constructor, lets the Pre* methods write entries directly
 * while the matrix is still the identity; any other operation clears it. Every method mutates this
 * instance in place.
 */
using System;
using System.Collections.Generic;

namespace X3DSharp
{
    public class Matrix4d
    {
        /// <summary>
        /// flag is IDENTITY only while the matrix is known to be the identity; any other value is
        /// treated as a general matrix. That includes the default 0 left by the array constructor.
        /// elements holds the 16 entries row by row.
        /// </summary>
        private int flag; private double[] elements = new double[16];

        // elements indeces 
        private const int a00 = 0;	private const int a01 = 1;	private const int a02 = 2;	private const int a03 = 3;
        /// <summary>
        /// Each name maps row r, column c to index r*4 + c; for example, a31 is element 13, the y
        /// translation.
        /// </summary>
        private const int a10 = 4;	private const int a11 = 5;	private const int a12 = 6;	private const int a13 = 7;
        private const int a20 = 8;	private const int a21 = 9;	private const int a22 = 10;	private const int a23 = 11;
        private const int a30 = 12;	private const int a31 = 13;	private const int a32 = 14;	private const int a33 = 15;

        private const int IDENTITY = 1;
        //---------------------------------------------------------
        /// <summary>
        /// Matrix4 default constructor
        /// Inits matrix with the identity matrix
        /// </summary>
        public Matrix4d()
        {
            // Sets every entry explicitly, so the flag and the array agree from the start.
            this.flag = IDENTITY;
            this.elements[a10] = this.elements[a20] = this.elements[a30] = 0;
            this.elements[a01] = this.elements[a21] = this.elements[a31] = 0;
            this.elements[a02] = this.elements[a12] = this.elements[a32] = 0;
            this.elements[a03] = this.elements[a13] = this.elements[a23] = 0;
            this.elements[a00] = this.elements[a11] = this.elements[a22] = this.elements[a33] = 1;
        }
        //---------------------------------------------------------
        /// <summary>
        /// Creates matrix4 with given elements
        /// </summary>
        public Matrix4d(double[] elementsToCopy)
        {
            // flag stays 0 here, so the matrix is treated as general even when the array holds an
            // identity. An array longer than 16 throws; a shorter one fills only the leading
            // entries and leaves the rest 0.
            elementsToCopy.CopyTo(this.elements, 0);	
        }
        //---------------------------------------------------------
        /// <summary>
        /// Copy constructor for Matrix4
        /// </summary>
        public Matrix4d(Matrix4d  that)
        {
            // Copies the entries instead of sharing the array, so the two matrices change
            // independently afterwards.
            this.flag = that.flag;	
            that.elements.CopyTo(this.elements, 0);
        }
        //---------------------------------------------------------
        // ===============================================================	
        // Transformation functions
        // ===============================================================	
        /// <summary>
        /// Get the given coloumn
        /// </summary>
        public double Get(int row, int column)
        {
            // Row-major lookup: for example, Get(3, 0) reads element 12, the x translation.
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
            // The float components are widened to double before the offset is applied.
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
        public void PreTranslate(double x, double  y, double z)	
        {
            // Identity shortcut: the result is the identity with x, y, z in the bottom row. A zero
            // offset keeps the flag, so the matrix still counts as the identity.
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
                // General case computes T * M, where T is the identity with (x, y, z) in its
                // bottom row. Only row 3 changes: it gains x·row0 + y·row1 + z·row2. For example,
                // with a diagonal of 2, 2, 2, 1 and offset (1,0,0), row 3 becomes (2,0,0,1).
                this.elements[a30] += x * this.elements[a00] + y * this.elements[a10] + z * this.elements[a20];
                this.elements[a31] += x * this.elements[a01] + y * this.elements[a11] + z * this.elements[a21];
                this.elements[a32] += x * this.elements[a02] + y * this.elements[a12] + z * this.elements[a22];
                // a33 changes only when column 3 of rows 0–2 holds non-zero values.
                this.elements[a33] += x * this.elements[a03] + y * this.elements[a13] + z * this.elements[a23];
            }			
        }
        //----------------------------------------------------------------
        /// <summary>
        /// Pretransform matrix4 with rot4
        /// </summary>
        public void PreRotate(Rotation4d rot)
        {
            this.PreRotate(rot.X, rot.Y, rot.Z, rot.R);
        }
        //----------------------------------------------------------------
        /// <summary>
        /// Transforms with given doubles
        /// </summary>
        public void PreRotate(double x, double y, double z, double r)
        {
            double magnitude;		// magnitude
            double sinr;				// sine of rotation
            double cosr;				// cosine of rotation
            double _cos1;			// 1 minus cosine of rotation
            double xy, xz;			// temporaries
            double yz;				// temporaries
            double xSq, ySq, zSq; 	// temporaries			
            double[] l00;		// rows of rotation matrix
            double[] l10;		// rows of rotation matrix
            double[] l20;		// rows of rotation matrix
            // A zero angle leaves the matrix unchanged. r is in radians, as Math.Cos and Math.Sin
            // expect.
            if (r != 0.0)
            {
                magnitude = x * x  +  y * y  +  z * z;
                // An axis of zero length has no direction, so the call returns without changes.
                if (magnitude == 0.0) return;				
                // Normalises the axis unless its squared length is exactly 1. For example, axis
                // (0,0,2) has squared length 4, so it is scaled by 1/2 to (0,0,1).
                if (magnitude != 1.0) 
                { magnitude = 1.0 / Math.Sqrt(magnitude);
                    x *= magnitude;
                    y *= magnitude;  
                    z *= magnitude; }
                // _cos1 and the squared and product terms are shared by several entries, so they
                // are computed once.
                cosr = Math.Cos(r); 
                sinr = Math.Sin(r);
                _cos1 = 1.0 - cosr;
                xSq = x * x; ySq = y*y; zSq = z*z;  xy = x*y; xz = x*z;  yz = y*z;
                // Set up the rotation matrix
                l00 =new double[3]{ (_cos1 * xSq + cosr), (_cos1 * xy + sinr * z), (_cos1 * xz - sinr * y) };
                // Together with the row above, these are the rows of the 3×3 axis-angle rotation
                // R. For example, axis (0,0,1) with r = π/2 gives cos about 0 and sin 1, so the
                // rows are (0,1,0), (-1,0,0), (0,0,1). That sends the row vector (1,0,0) to
                // (0,1,0).
                l10 =new double[3]{ (_cos1 * xy - sinr * z), (_cos1 * ySq + cosr),(_cos1 * yz + sinr * x)};
                l20 =new double[3]{(_cos1 * xz + sinr * y), (_cos1 * yz - sinr * x), (_cos1 * zSq + cosr)};
                // Identity shortcut: copies R into the upper-left 3×3. Row 3 and column 3 keep
                // their identity values.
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
                    // General case computes R * M for rows 0–2, one column at a time; row 3, and
                    // with it the translation, is untouched. Every new entry in a column needs all
                    // three old entries of that column. So the new rows 0 and 1 wait in multi
                    // until row 2 has been computed from the old values, and only then are they
                    // written back.
                    double[] multi =new double[2];

                    // A = {111...} {a00, a01, a02}
                    multi[0] = l00[0]*this.elements[a00]+l00[1]*this.elements[a10]+l00[2]*this.elements[a20];
                    // B = {222...} {a10, a11, a12}
                    multi[1] = l10[0]*this.elements[a00]+l10[1]*this.elements[a10]+l10[2]*this.elements[a20];
                    // C = {333...} {a20, a21, a22}
                    this.elements[a20] = l20[0]*this.elements[a00]+l20[1]*this.elements[a10]+l20[2]*this.elements[a20];
                    // remember A and B
                    this.elements[a00] = multi[0];this.elements[a10] = multi[1];
                    // repeat for all columns of matrix
                    multi[0] = l00[0]*this.elements[a01]+l00[1]*this.elements[a11]+l00[2]*this.elements[a21];
                    multi[1] = l10[0]*this.elements[a01]+l10[1]*this.elements[a11]+l10[2]*this.elements[a21];
                    this.elements[a21] = l20[0]*this.elements[a01]+l20[1]*this.elements[a11]+l20[2]*this.elements[a21];
                    this.elements[a01] = multi[0];this.elements[a11] = multi[1];

                    multi[0] = l00[0]*this.elements[a02]+l00[1]*this.elements[a12]+l00[2]*this.elements[a22];
                    multi[1] = l10[0]*this.elements[a02]+l10[1]*this.elements[a12]+l10[2]*this.elements[a22];
                    this.elements[a22] = l20[0]*this.elements[a02]+l20[1]*this.elements[a12]+l20[2]*this.elements[a22];
                    this.elements[a02] = multi[0];this.elements[a12] = multi[1];

                    // Column 3 gets the same treatment, so entries a03, a13 and a23 are rotated
                    // along with the rest.
                    multi[0] = l00[0]*this.elements[a03]+l00[1]*this.elements[a13]+l00[2]*this.elements[a23];
                    multi[1] = l10[0]*this.elements[a03]+l10[1]*this.elements[a13]+l10[2]*this.elements[a23];
                    this.elements[a23] = l20[0]*this.elements[a03]+l20[1]*this.elements[a13]+l20[2]*this.elements[a23];
                    this.elements[a03] = multi[0];this.elements[a13] = multi[1];
                }
            }			
        }
        //----------------------------------------------------------------
        /// <summary>
        /// Pretransform matrix4 with scale4
        /// </summary>
        public void PreScale(Vec3d vec)
        {
            PreScale(vec.X, vec.Y, vec.Z);
        }
        //----------------------------------------------------------------
        /// <summary>
        /// Pretransform with given doubles
        /// </summary>
        public void PreScale(double  sx, double  sy, double  sz)
        {
            if (this.flag == IDENTITY)
            {
                // Only all factors being one keeps the identity; otherwise the diagonal is set
                // directly.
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
                // General case computes S * M: each of rows 0–2 is multiplied by its own factor,
                // and row 3 (the translation) stays as it is. A factor of exactly 1 skips its row.
                // For example, sx = 2 doubles a00 through a03.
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
        /// <summary>
        /// Post-multiply matrix4 with given Matrix4
        /// after multiplication matrix4 is stored in matrix4
        /// </summary>
        public Matrix4d Multiply(Matrix4d mat)
        {
            // Computes this * mat in place, one row at a time. A new row depends only on the same
            // old row of this and on all of mat. So three new entries wait in multi while the
            // column-3 entry is written straight away, its right-hand side still reading the old
            // row. mat is read throughout, so it is expected to be a different instance from this.
            double[] multi = { 0, 0, 0 };
                    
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
            // The product is treated as general, even if both factors were identities.
            this.flag = 0;
            // Returns this, so calls can be chained; for example, a.Multiply(b).Multiply(c) leaves
            // a·b·c in a.
            return this;
		}
		//----------------------------------------------------------------		
        /// <summary>
        /// Returns the double[] Matrix
        /// </summary>
        public double[] Get()
		{
			// Returns the live array, not a copy. Writes through it change the matrix without
			// touching the flag.
			return this.elements;	
		}
		//----------------------------------------------------------------		
	}
}
