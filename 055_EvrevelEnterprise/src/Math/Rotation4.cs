/*
 * Axis-angle rotation: x, y, z hold the axis and r the angle in radians, defaulting to a zero turn
 * about the z axis. It prints with eight decimals and can be built from a Quaternion.
 */
using System;
using System.Runtime.CompilerServices;

namespace Evrevel.Enterprise.Math
{
	[Serializable]
	public class Rotation4
	{
		float x;
		float y;
		float z;
		float r;

		public override string ToString()
		{
			return string.Format("X:{0:F8} Y:{1:F8} Z:{2:F8} R:{3:F8}", x, y, z, r);
		}

		public Rotation4()
		{
			x = 0.0f;
			y = 0.0f;
			z = 1.0f;
			r = 0.0f;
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
			x = rotation.X;
			y = rotation.Y;
			z = rotation.Z;
			r = rotation.R;
		}
		/// <summary>
		/// The angle is 2·acos(R). A scalar of magnitude 1 or more counts as no turn and gets axis
		/// (1,0,0), which avoids dividing by sin 0. Example: (0,0,0.7071,0.7071) gives angle π/2
		/// and axis (0,0,1).
		/// </summary>
		public Rotation4(Quaternion quaternion)
		{
			R = System.Math.Abs(quaternion.R) >= 1 ? 0 : (float)System.Math.Acos(quaternion.R) * 2;

			if (R == 0)
			{ // 0 degree or almost zero degree.
				X = 1;
				Y = 0;
				Z = 0;
				return;
			}

			float sine = 1 / (float)System.Math.Sin(R / 2);
			X = quaternion.X * sine;
			Y = quaternion.Y * sine;
			Z = quaternion.Z * sine;
		}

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
	}
}
