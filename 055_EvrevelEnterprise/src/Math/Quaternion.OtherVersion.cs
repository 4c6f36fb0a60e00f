/*
 * Quaternion with vector part x, y, z and scalar part r. It defaults to the identity (0,0,0,1) and
 * can be copied or built from an axis-angle Rotation4.
 */
using System;
using System.Runtime.CompilerServices;

namespace Evrevel.Enterprise.Math
{
	[Serializable]
	public class Quaternion
	{
		float x;
		float y;
		float z;
		float r;

		public Quaternion()
		{
			x = 0.0f;
			y = 0.0f;
			z = 0.0f;
			r = 1.0f;
		}
		public Quaternion(float x, float y, float z, float r)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.r = r;
		}
		public Quaternion(Quaternion quaternion)
		{
			x = quaternion.X;
			y = quaternion.Y;
			z = quaternion.Z;
			r = quaternion.R;
		}
		/// <summary>
		/// Uses the axis as given, without normalizing, so only a unit axis gives a unit
		/// quaternion. The angle is in radians and is halved: axis (0,0,1) with angle π gives
		/// (0,0,1,0).
		/// </summary>
		public Quaternion(Rotation4 rotation)
		{
			float angle = rotation.R * 0.5f;
			float sine = (float)System.Math.Sin(angle);

			X = rotation.X * sine;
			Y = rotation.Y * sine;
			Z = rotation.Z * sine;
			R = (float)System.Math.Cos(angle);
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
