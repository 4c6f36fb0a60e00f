/*
 * Holds four doubles, x, y, z and r, with an all-zero default constructor, a per-component
 * constructor and a copy constructor that reads another instance's properties.
 */
namespace X3DSharp
{
	public class Rotation4d
	{
		public Rotation4d()
		{
			x = 0.0;
			y = 0.0;
			z = 0.0;
			r = 0.0;
		}

		public Rotation4d(double x, double y, double z, double r)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.r = r;
		}

		public Rotation4d(Rotation4d rotation)
		{
			this.x = rotation.X;
			this.y = rotation.Y;
			this.z = rotation.Z;
			this.r = rotation.R;
		}

		public double X
		{
			get { return this.x; }
			set{this.x = value;}
		}

		public double Y
		{
			get { return this.y; }
			set{this.y = value;}
		}

		public double Z
		{
			get { return this.z; }
			set{this.z = value;}
		}

		public double R
		{
			get { return this.r; }
			set{this.r = value;}
		}

		/// <summary>
		/// Each field is read and written only through its same-named property, with no normalising
		/// or checks.
		/// </summary>
		private double x, y, z, r;
	}
}
