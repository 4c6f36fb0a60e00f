/*
 * A mutable four-component float vector; the constructor sets all four fields, and each property
 * reads or writes one field directly, with no checks or normalization.
 */
using System;

namespace Evrevel.Enterprise.Math
{
	public class Vec4
	{
		#region Private data

		private float x;
		private float y;
		private float z;
		private float w;

		#endregion //Private data

		public Vec4( float x, float y, float z, float w )
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public float X { get { return x; } set { x = value; } }
		public float Y { get { return y; } set { y = value; } }
		public float Z { get { return z; } set { z = value; } }
		public float W { get { return w; } set { w = value; } }
	}
}
