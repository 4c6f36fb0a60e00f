/*
 * Models an axis-aligned box stored as a size vector and a centre vector. The box can be built
 * from explicit values, from two or three points, from a point list or from the coordinates of
 * certain indexed geometry nodes. Every constructor and Rotate reduce their input to that same
 * pair. All extents (MinX through MaxZ and the indexer) are derived from the pair on each read, so
 * the pair is the only state. The test methods compare those derived extents against other boxes,
 * points, segments, triangles or a plane, mostly with an epsilon tolerance, while Overlap measures
 * overlap depth instead of answering yes or no.
 */
using System;
using System.Collections.Generic;
using X3DSharp;

namespace X3DSharp
{
	public class BoundingBoxObject
	{
		/// <summary>
		/// Each extent is the centre plus or minus half the size; with centre 5 and size 4 on X,
		/// MaxX is 7 and MinX is 3.
		/// </summary>
		public float MaxX { get { return bounds[1].X + bounds[0].X / 2; } }
		public float MinX { get { return bounds[1].X - bounds[0].X / 2; } }
		public float MaxY { get { return bounds[1].Y + bounds[0].Y / 2; } }
		public float MinY { get { return bounds[1].Y - bounds[0].Y / 2; } }
		public float MaxZ { get { return bounds[1].Z + bounds[0].Z / 2; } }
		public float MinZ { get { return bounds[1].Z - bounds[0].Z / 2; } }

		public float XDim { get { return bounds[0].X; } }
		public float YDim { get { return bounds[0].Y; } }
		public float ZDim { get { return bounds[0].Z; } }



		/// <summary>
		/// Takes the centre and the full side lengths directly, not corners; the sizes are stored
		/// exactly as given.
		/// </summary>
		public BoundingBoxObject(float centerX, float centerY, float centerZ, float sizeX, float sizeY, float sizeZ)
		{
			bounds = new Vec3f[2];
			bounds[0] = new Vec3f();
			bounds[1] = new Vec3f();

			bounds[0].X = sizeX;
			bounds[0].Y = sizeY;
			bounds[0].Z = sizeZ;

			bounds[1].X = centerX;
			bounds[1].Y = centerY;
			bounds[1].Z = centerZ;
		}

		/// <summary>
		/// Returns the internal array itself, size at index 0 and centre at index 1, so changes a
		/// caller makes to it change this box.
		/// </summary>
		public Vec3f[] BoundingBox()
		{
			return bounds;
		}

	

		/// <summary>
		/// Takes the Coord point list from the first matching node type and measures it; Coord is
		/// cast to Coordinate, so a Coord of any other type makes the cast throw.
		/// </summary>
		public BoundingBoxObject(X3DComposedGeometryNode owner)
		{
			MFVec3f coords = null;
			if (owner is IndexedTriangleSetBase)
			{
				coords = ((Coordinate)((IndexedTriangleSetBase)owner).Coord).Point;
			}
			else if (owner is IndexedTriangleSet)
			{
				coords = ((Coordinate)((IndexedTriangleSet)owner).Coord).Point;
			}
			else if (owner is IndexedFaceSet)
			{
				coords = ((Coordinate)((IndexedFaceSet)owner).Coord).Point;
			}
			else if (owner is IndexedTriangleStripSet)
			{
				coords = ((Coordinate)((IndexedTriangleStripSet)owner).Coord).Point;
			}

			bounds = GetFromCoordinates(coords);
		}

		public BoundingBoxObject(Polygonf owner)
		{
			bounds = GetFromCoordinates(owner.Points);
		}

		/// <summary>
		/// Scans every point, keeping the per-axis minimum and maximum; starting from opposite
		/// infinities lets the first point set both. Size is then max minus min and centre is min
		/// plus half the size, so points with X at 1 and 5 give size 4 and centre 3.
		/// </summary>
		private static Vec3f[] GetFromCoordinates(List<Vec3f> coords)
		{
			Vec3f vMax = new Vec3f(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity);
			Vec3f vMin = new Vec3f(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);

			for (int i = 0; i < coords.Count; i++)
			{
				Vec3f vCoord = (Vec3f)coords[i];
				vMin.X = Math.Min(vMin.X, vCoord.X);
				vMax.X = Math.Max(vMax.X, vCoord.X);
				vMin.Y = Math.Min(vMin.Y, vCoord.Y);
				vMax.Y = Math.Max(vMax.Y, vCoord.Y);
				vMin.Z = Math.Min(vMin.Z, vCoord.Z);
				vMax.Z = Math.Max(vMax.Z, vCoord.Z);
			}
			Vec3f[] bounds = new Vec3f[2];
			bounds[0] = new Vec3f();
			bounds[1] = new Vec3f();

			bounds[0].X = vMax.X - vMin.X;
			bounds[0].Y = vMax.Y - vMin.Y;
			bounds[0].Z = vMax.Z - vMin.Z;

			bounds[1].X = vMin.X + bounds[0].X / 2;
			bounds[1].Y = vMin.Y + bounds[0].Y / 2;
			bounds[1].Z = vMin.Z + bounds[0].Z / 2;

			return bounds;
		}

		/// <summary>
		/// Gathers the triangle's extents per axis; pairing v0 in both inner calls still covers all
		/// three vertices.
		/// </summary>
		public BoundingBoxObject(Vec3f v0, Vec3f v1, Vec3f v2)
		{
			bounds = new Vec3f[2];
			bounds[0] = new Vec3f();
			bounds[1] = new Vec3f();

			float maxX = Math.Max(Math.Max(v0.X, v1.X), Math.Max(v0.X, v2.X));
			float minX = Math.Min(Math.Min(v0.X, v1.X), Math.Min(v0.X, v2.X));
			float maxY = Math.Max(Math.Max(v0.Y, v1.Y), Math.Max(v0.Y, v2.Y));
			float minY = Math.Min(Math.Min(v0.Y, v1.Y), Math.Min(v0.Y, v2.Y));
			float maxZ = Math.Max(Math.Max(v0.Z, v1.Z), Math.Max(v0.Z, v2.Z));
			float minZ = Math.Min(Math.Min(v0.Z, v1.Z), Math.Min(v0.Z, v2.Z));

			bounds[0].X = maxX - minX;
			bounds[0].Y = maxY - minY;
			bounds[0].Z = maxZ - minZ;

			bounds[1].X = minX + bounds[0].X / 2;
			bounds[1].Y = minY + bounds[0].Y / 2;
			bounds[1].Z = minZ + bounds[0].Z / 2;
		}

		/// <summary>
		/// Treats the two points as opposite corners in either order; Min and Max sort each axis,
		/// so no size comes out negative.
		/// </summary>
		public BoundingBoxObject(Vec3f v0, Vec3f v1)
		{
			bounds = new Vec3f[2];
			bounds[0] = new Vec3f();
			bounds[1] = new Vec3f();

			float maxX = Math.Max(v0.X, v1.X);
			float minX = Math.Min(v0.X, v1.X);
			float maxY = Math.Max(v0.Y, v1.Y);
			float minY = Math.Min(v0.Y, v1.Y);
			float maxZ = Math.Max(v0.Z, v1.Z);
			float minZ = Math.Min(v0.Z, v1.Z);

			bounds[0].X = maxX - minX;
			bounds[0].Y = maxY - minY;
			bounds[0].Z = maxZ - minZ;

			bounds[1].X = minX + bounds[0].X / 2;
			bounds[1].Y = minY + bounds[0].Y / 2;
			bounds[1].Z = minZ + bounds[0].Z / 2;
		}
		
		/// <summary>
		/// Returns true when, on all three axes, each box's max plus epsilon reaches the other's
		/// min; with a positive epsilon, gaps smaller than epsilon still count as overlap.
		/// </summary>
		public bool Overlaps(BoundingBoxObject other, float epsilon)
		{
			if (MaxX - epsilon >= other.MinX || MaxX + epsilon >= other.MinX)
				if (other.MaxX - epsilon >= MinX || other.MaxX + epsilon >= MinX)
					if (MaxY - epsilon >= other.MinY || MaxY + epsilon >= other.MinY)
						if (other.MaxY - epsilon >= MinY || other.MaxY + epsilon >= MinY)
						{
							if (MaxZ - epsilon >= other.MinZ || MaxZ + epsilon >= other.MinZ)
								if (other.MaxZ - epsilon >= MinZ || other.MaxZ + epsilon >= MinZ)
									return true;
						}
			return false;
		}

		/// <summary>
		/// Checks X and Y only and subtracts epsilon, so with a positive epsilon the boxes must
		/// share more than epsilon on each axis, and touching boxes do not count.
		/// </summary>
		public bool Overlaps2D(BoundingBoxObject other, float epsilon)
		{
			if(MaxX - epsilon >= other.MinX)
				if (other.MaxX - epsilon >= MinX)
					if (MaxY - epsilon >= other.MinY)
						if (other.MaxY - epsilon >= MinY)
							return true;
			return false;
		}

		
		/// <summary>
		/// Strict test against the box shrunk by epsilon on every side, so points on a face or
		/// within epsilon of it count as outside.
		/// </summary>
		public bool Overlaps(Vec3f point, float epsilon)
		{
			return ((MaxX - epsilon) > point.X && (MinX + epsilon) < point.X &&
					(MaxY - epsilon) > point.Y && (MinY + epsilon) < point.Y &&
					(MaxZ - epsilon) > point.Z && (MinZ + epsilon) < point.Z);
		}

		/// <summary>
		/// xAxis and yAxis pick which two components of the point and the box are compared, each 0,
		/// 1 or 2; any other value makes this box's indexer throw.
		/// </summary>
		public bool Overlaps2D(Vec3f point, float epsilon, int xAxis, int yAxis)
		{
			return ((this[xAxis, 1] - epsilon) > point[xAxis] && (this[xAxis, 0] + epsilon) < point[xAxis] &&
					(this[yAxis, 1] - epsilon) > point[yAxis] && (this[yAxis, 0] + epsilon) < point[yAxis]);
		}

		/// <summary>
		/// Compares the box against the extent box of the segment from point0 to point1, not the
		/// segment itself, with the same strict epsilon shrink as the point test.
		/// </summary>
		public bool Overlaps(Vec3f point0, Vec3f point1, float epsilon)
		{
			return ((MaxX - epsilon) > Math.Min(point0.X, point1.X) && (MinX + epsilon) < Math.Max(point0.X, point1.X) &&
					(MaxY - epsilon) > Math.Min(point0.Y, point1.Y) && (MinY + epsilon) < Math.Max(point0.Y, point1.Y) &&
					(MaxZ - epsilon) > Math.Min(point0.Z, point1.Z) && (MinZ + epsilon) < Math.Max(point0.Z, point1.Z));
		}
		
		/// <summary>
		/// Builds the triangle's own centre and size, then separates on any axis where the centre
		/// distance exceeds the summed half-sizes plus epsilon. Box centre 0 size 2 against a
		/// triangle spanning X 3 to 5 gives distance 4 against 2 plus epsilon, so the result is
		/// false.
		/// </summary>
		public bool Overlaps(Vec3f v0, Vec3f v1, Vec3f v2, float epsilon)
		{
			float maxX = Math.Max(Math.Max(v0.X, v1.X), Math.Max(v0.X, v2.X));
			float minX = Math.Min(Math.Min(v0.X, v1.X), Math.Min(v0.X, v2.X));
			float maxY = Math.Max(Math.Max(v0.Y, v1.Y), Math.Max(v0.Y, v2.Y));
			float minY = Math.Min(Math.Min(v0.Y, v1.Y), Math.Min(v0.Y, v2.Y));
			float maxZ = Math.Max(Math.Max(v0.Z, v1.Z), Math.Max(v0.Z, v2.Z));
			float minZ = Math.Min(Math.Min(v0.Z, v1.Z), Math.Min(v0.Z, v2.Z));

			float bDimX = maxX - minX;
			float bCenterX = minX + bDimX / 2;

			float bDimY = maxY - minY;
			float bCenterY = minY + bDimY / 2;

			float bDimZ = maxZ - minZ;
			float bCenterZ = minZ + bDimZ / 2;

			if (Math.Abs(bounds[1].X - bCenterX) > (bounds[0].X + bDimX) / 2 + epsilon) return false;
			if (Math.Abs(bounds[1].Y - bCenterY) > (bounds[0].Y + bDimY) / 2 + epsilon) return false;
			if (Math.Abs(bounds[1].Z - bCenterZ) > (bounds[0].Z + bDimZ) / 2 + epsilon) return false;
			return true;
		}

		/// <summary>
		/// The plane passes through p with normal n, and d makes n * x + d zero on it. The first
		/// corner's sign is the reference, and the method is true as soon as any of the eight
		/// corners lies within epsilon of the plane or on the other side. For n (0,0,1), p at the
		/// origin and Z from 1 to 3, every value is positive, so the result is false.
		/// </summary>
		public bool CrossedByPlane(Vec3f p, Vec3f n, float epsilon)
		{
			float d = -n.X * p.X - n.Y * p.Y - n.Z * p.Z;
			int s;
			Vec3f v1 = new Vec3f(MinX, MinY, MinZ);
			float c = (n * v1 + d);
			if (Math.Abs(c) <= epsilon) return true;
			s = Math.Sign(c);

			v1 = new Vec3f(MaxX, MaxY, MaxZ);
			c = (n * v1 + d);
			if (Math.Abs(c) <= epsilon || Math.Sign(c) != s) return true;
			v1 = new Vec3f(MinX, MinY, MaxZ);
			c = (n * v1 + d);
			if (Math.Abs(c) <= epsilon || Math.Sign(c) != s) return true;
			v1 = new Vec3f(MaxX, MinY, MaxZ);
			c = (n * v1 + d);
			if (Math.Abs(c) <= epsilon || Math.Sign(c) != s) return true;
			v1 = new Vec3f(MaxX, MinY, MinZ);
			c = (n * v1 + d);
			if (Math.Abs(c) <= epsilon || Math.Sign(c) != s) return true;
			v1 = new Vec3f(MinX, MaxY, MinZ);
			c = (n * v1 + d);
			if (Math.Abs(c) <= epsilon || Math.Sign(c) != s) return true;
			v1 = new Vec3f(MinX, MaxY, MaxZ);
			c = (n * v1 + d);
			if (Math.Abs(c) <= epsilon || Math.Sign(c) != s) return true;
			v1 = new Vec3f(MaxX, MaxY, MinZ);
			c = (n * v1 + d);
			if (Math.Abs(c) <= epsilon || Math.Sign(c) != s) return true;

			return false;
		}

		/// <summary>
		/// Every extent of this box must lie strictly inside the other box shrunk by epsilon on
		/// each side, so a shared face fails.
		/// </summary>
		public bool InsideOther(BoundingBoxObject other, float epsilon)
		{
			return (MaxX < other.MaxX - epsilon && MaxX > other.MinX + epsilon &&
					MinX < other.MaxX - epsilon && MinX > other.MinX + epsilon &&
					MaxY < other.MaxY - epsilon && MaxY > other.MinY + epsilon &&
					MinY < other.MaxY - epsilon && MinY > other.MinY + epsilon &&
					MaxZ < other.MaxZ - epsilon && MaxZ > other.MinZ + epsilon &&
					MinZ < other.MaxZ - epsilon && MinZ > other.MinZ + epsilon);
		}

		/// <summary>
		/// Compares size and centre component by component with exact float equality, so boxes
		/// built by different routes can differ by rounding.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj != null && obj.GetType().IsInstanceOfType(this))
			{
				BoundingBoxObject b2 = (BoundingBoxObject)obj;

				Vec3f s1 = bounds[0];
				Vec3f s2 = bounds[1];
				Vec3f o1 = b2.bounds[0];
				Vec3f o2 = b2.bounds[1];

				return (s1[0] == o1[0] && s1[1] == o1[1] && s1[2] == o1[2] &&
						s2[0] == o2[0] && s2[1] == o2[1] && s2[2] == o2[2]);
			}
			return false;
		}

		/// <summary>
		/// Gives the smallest of the three per-axis overlap lengths; Math.Min passes NaN through,
		/// so one separated axis makes the result NaN. X 0 to 4 against 2 to 6 gives 2 on that
		/// axis.
		/// </summary>
		public float Overlap(BoundingBoxObject other)
		{
			float overlapX = GetOverlap(MinX, MaxX, other.MinX, other.MaxX);
			float overlapY = GetOverlap(MinY, MaxY, other.MinY, other.MaxY);
			float overlapZ = GetOverlap(MinZ, MaxZ, other.MinZ, other.MaxZ);
			return Math.Min(overlapX, Math.Min(overlapY, overlapZ));
		}

		/// <summary>
		/// When the minima are equal, the else branch is taken and the result is the smaller maximum minus min1.
		/// </summary>
		private float GetOverlap(float min1, float max1, float min2, float max2)
		{
			if(min1 < min2)
			{
				if(min2 < max1)
				{
					return Math.Min(max1, max2) - min2;
				}
			}
			else
			{
				if (min1 < max2)
				{
					return Math.Min(max1, max2) - min1;
				}
			}
			// Reached when the intervals are apart or only touch, since both checks are strict.
			return float.NaN;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Allows half of epsilon as a gap on each axis. X 0 to 1 against 1.05 to 2 with epsilon
		/// 0.2 gives delta 0.1, and 1 is not below 0.95, so that axis passes.
		/// </summary>
		public static bool Overlap(float x1min, float x1max, float y1min, float y1max, float x2min, float x2max, float y2min, float y2max, float epsilon)
		{
			float delta = epsilon / 2;
			if (x1min > x2max + delta)
				return false;
			if (x1max < x2min - delta)
				return false;
			if (y1min > y2max + delta)
				return false;
			if (y1max < y2min - delta)
				return false;
			return true;
		}

		/// <summary>
		/// Applies the same rule as the 2D version with Z added; the first axis found apart returns
		/// false.
		/// </summary>
		public static bool Overlap(float x1min, float x1max, float y1min, float y1max, float z1min, float z1max, float x2min, float x2max, float y2min, float y2max, float z2min, float z2max, float epsilon)
		{
			float delta = epsilon / 2;
			if (x1min > x2max + delta)
				return false;
			if (x1max < x2min - delta)
				return false;
			if (y1min > y2max + delta)
				return false;
			if (y1max < y2min - delta)
				return false;
			if (z1min > z2max + delta)
				return false;
			if (z1max < z2min - delta)
				return false;
			return true;
		}


		/// <summary>
		/// Multiplies all eight corners by m and wraps them in a new axis-aligned box, which can be
		/// larger than the rotated box itself; a null m returns this same instance, not a copy.
		/// </summary>
		public BoundingBoxObject Rotate(Matrix4f m)
		{
			if (m == null)
				return this;

			MFVec3f coords = new MFVec3f();
			coords.Add(new Vec3f(MinX, MinY, MinZ));
			coords.Add(new Vec3f(MinX, MinY, MaxZ));
			coords.Add(new Vec3f(MaxX, MinY, MaxZ));
			coords.Add(new Vec3f(MaxX, MinY, MinZ));
			coords.Add(new Vec3f(MinX, MaxY, MinZ));
			coords.Add(new Vec3f(MinX, MaxY, MaxZ));
			coords.Add(new Vec3f(MaxX, MaxY, MaxZ));
			coords.Add(new Vec3f(MaxX, MaxY, MinZ));

			for (int i = 0; i < coords.Count; i++)
			{
				coords[i] = coords[i] * m;
			}

			// The zero box only supplies an instance; its bounds are replaced at once.
			BoundingBoxObject bbo = new BoundingBoxObject(0, 0, 0, 0, 0, 0);
			bbo.bounds = GetFromCoordinates(coords);

			return bbo;
		}


		/// <summary>
		/// axis 0, 1 or 2 selects X, Y or Z, and minOrMax 0 or 1 selects the min or max extent; any
		/// other value throws.
		/// </summary>
		public float this[int axis, int minOrMax]
		{
			get
			{
				if (axis == 0)
				{
					if (minOrMax == 0)
						return MinX;
					else if (minOrMax == 1)
						return MaxX;
				}
				else if (axis == 1)
				{
					if (minOrMax == 0)
						return MinY;
					else if (minOrMax == 1)
						return MaxY;
				}
				else if (axis == 2)
				{
					if (minOrMax == 0)
						return MinZ;
					else if (minOrMax == 1)
						return MaxZ;
				}
				throw new Exception("Invalid index");
			}
		}

		/// <summary>
		/// Index 0 holds the full size per axis and index 1 the centre; every extent is computed
		/// from these.
		/// </summary>
		private Vec3f[] bounds;
	}
}
