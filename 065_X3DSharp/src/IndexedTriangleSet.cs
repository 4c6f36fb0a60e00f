using System;
using System.Collections;


namespace X3DSharp
{
	/// <summary>
	/// Triangle set with cached enlarged vertices, volume and area, plus mesh-to-mesh collision and
	/// containment tests.
	/// </summary>
	public class IndexedTriangleSet : IndexedTriangleSetBase
	{
        /// <summary>
        /// Cache from index position to its enlarged vertex; filled a whole triangle at a time.
        /// </summary>
        private Hashtable Points = new Hashtable();
        /// <summary>
        /// Epsilon the cached points were enlarged with.
        /// </summary>
        private float pointsEpsilon = float.NaN;
        /// <summary>
        /// Returns vertex i grown by epsilon within its triangle; i must be the first index of a
        /// triangle when first asked for, or i+1 and i+2 read the wrong corners.
        /// </summary>
        public Vec3f GetPoint(int i, float epsilon)
        {
            // A call with another epsilon than the cached one empties the cache first.
            if (epsilon != pointsEpsilon)
            {
                Points.Clear();
                pointsEpsilon = epsilon;
            }
            if (!Points.Contains(i))
            {
                MFVec3f points = ((Coordinate) coord).Point;
                Vec3f p1 = new Vec3f(), p2 = new Vec3f(), p3 = new Vec3f();
                MathRoutines.EnlargeTriangle(epsilon, points[index[i]], points[index[i + 1]],
                    points[index[i + 2]], ref p1, ref p2, ref p3);
                Points.Add(i, p1);
                Points.Add(i + 1, p2);
                Points.Add(i + 2, p3);
            }
            return (Vec3f)Points[i];
        }

        /// <summary>
        /// -1 marks "not yet computed"; the cache is never reset if the geometry changes.
        /// </summary>
        private float volume = -1;
        public float Volume
        {
            get
            {
                if (volume == -1)
                    volume = CalculateVolume();
                return volume;
            }
        }
        
        /// <summary>
        /// Exact coordinate match (zero tolerance) against any vertex of this set.
        /// </summary>
        public bool GotPoint( Vec3f point)
        {
            MFVec3f points = ((Coordinate) coord).Point;
            for (int i = 0; i < points.Count; i++)
            {
                if (point.SameCoordinates( points[i], 0f))
                    return true;
            }
            return false;
        }
        private float grossArea = -1;
        public float GrossArea
        {
            get
            {
                if (grossArea == -1)
                    grossArea = CalculateGrossArea();
                return grossArea;
            }
        }
        /// <summary>
        /// Boolean collision: identical meshes, containment either way, then pairwise triangle
        /// intersection after bounding-box culling.
        /// </summary>
        public bool Collides(IndexedTriangleSet other,  float epsilon, bool entirelyInside)
        {
            if (!GetBoundingBox().Overlaps(other.GetBoundingBox(),  epsilon))
                return false;
            MFVec3f points = ((Coordinate)Coord).Point;
            if (points.Count == 0)
                return false;
            MFVec3f pointsOther = ((Coordinate)other.Coord).Point;
            if(pointsOther.Count == 0)
                return false;
            // Quick same-mesh check: equal bounds and sharing the first, last and middle vertices
            // count as a collision.
            if (GetBoundingBox().Equals(other.GetBoundingBox())
                && other.GotPoint(points[0])
                && other.GotPoint(points[points.Count-1]))
            {
                // Picks the middle index; e.g. 7 points give index 3 and 8 points give index 4.
                if (other.GotPoint(points[Math.IEEERemainder(points.Count, 2) == 0 ? points.Count/ 2 : (points.Count - 1)/ 2]))
                    return true;
            }
            if (other.FullyInside(this, epsilon))
                return true;
            if (!entirelyInside && FullyInside(other, epsilon))
                return true;
            // In entirely-inside mode only containment counts, so surface crossings are not
            // tested.
            if (entirelyInside)
                return false;
            for (int i = 0; i < Index.Count; i += 3)
            {
                Vec3f point0 = GetPoint(i, epsilon);
                Vec3f point1 = GetPoint(i + 1, epsilon); 
                Vec3f point2 = GetPoint(i + 2, epsilon);

                BoundingBoxObject bb = GetBBOfTriangle(i/3);

                for (int j = 0; j < other.Index.Count; j += 3)
                {
                    Vec3f t0 = pointsOther[other.Index[j]];
                    Vec3f t1 = pointsOther[other.Index[j + 1]];
                    Vec3f t2 = pointsOther[other.Index[j + 2]];

                    if(bb.Overlaps(other.GetBBOfTriangle(j/3), epsilon)
                        && MathRoutines.TrianglesIntersect(point0, point1, point2, t0, t1, t2, epsilon))
                        return true;
                }
            }
            return false;
        }
        /// <summary>
        /// A collision counts only when the depth found falls within [minTolerance, maxTolerance].
        /// </summary>
        public bool Collides(IndexedTriangleSet other, float minTolerance, float maxTolerance, bool entirelyInside,  ref float depth)
        {
            return GetCollisionDepth(other, minTolerance, maxTolerance, entirelyInside, ref depth) && depth >= minTolerance && depth <= maxTolerance;
        }
        public bool Collides2D(IndexedTriangleSet other, float minTolerance, float maxTolerance, ref float depth)
        {
            return GetCollisionDepth2D(other, minTolerance, maxTolerance, ref depth) && depth >= minTolerance && depth <= maxTolerance;
        }
        private bool GetCollisionDepth2D(IndexedTriangleSet other, float minTolerance, float maxTolerance, ref float depth)
        {
            if (!GetBoundingBox().Overlaps2D(other.GetBoundingBox(), minTolerance))
            {
                return false;
            }
            MFVec3f points = ((Coordinate)Coord).Point;
            if (points.Count == 0)
            {
                return false;
            }
            MFVec3f pointsOther = ((Coordinate)other.Coord).Point;
            if (pointsOther.Count == 0)
            {
                return false;
            }
            // Vertices are enlarged by twice the minimum tolerance before testing.
            float epsilon = minTolerance*2;
            Vec3f p0;
            Vec3f p1;
            Vec3f p2;

            for (int i = 0; i < Index.Count; i += 3)
            {
                p0 = GetPoint(i, epsilon);
                p1 = GetPoint(i + 1, epsilon);
                p2 = GetPoint(i + 2, epsilon);
                BoundingBoxObject bb = GetBBOfTriangle(i / 3);

                // j runs over index positions of other in order, so GetPoint fills its cache a
                // whole triangle at a time.
                for (int j = 0; j < other.Index.Count; j++)
                {
                    Vec3f point = other.GetPoint(j, epsilon);

                    // Tests other's vertices against this triangle in the XY plane only.
                    if (bb.Overlaps2D(point, minTolerance, 0, 1) && CommonMathRoutines.PointInsideTriangle2D(
                        p0.X, p0.Y, p1.X, p1.Y, p2.X, p2.Y,
                        point.X, point.Y)
                        )
                    {
                        float x = 0, y = 0, z = 0;
                        MathRoutines.GetCollisionDepth(this, other, minTolerance, i, j - j % 3, ref x, ref y, ref z);
                        depth = Math.Min(x, y);
                        return true;
                    }
                }
            }
            return false;
        }
        private bool GetCollisionDepth(IndexedTriangleSet other, float minTolerance, float maxTolerance, bool entirelyInside, ref float depth)
        {
            if (!GetBoundingBox().Overlaps(other.GetBoundingBox(), minTolerance))
            {
                return false;
            }
            MFVec3f points = ((Coordinate)Coord).Point;
            if (points.Count == 0)
            {
                return false;
            }
            MFVec3f pointsOther = ((Coordinate)other.Coord).Point;
            if (pointsOther.Count == 0)
            {
                return false;
            }
            if (GetBoundingBox().Equals(other.GetBoundingBox())
                && other.GotPoint(points[0])
                && other.GotPoint(points[points.Count - 1]))
            {
                if (other.GotPoint(points[Math.IEEERemainder(points.Count, 2) == 0 ? points.Count / 2 : (points.Count - 1) / 2]))
                {
                    // For matching meshes the depth is the smallest bounding box dimension.
                    depth = Math.Min(GetBoundingBox().XDim, Math.Min(GetBoundingBox().YDim, GetBoundingBox().ZDim));
                    return true;
                }
            }
            if (other.FullyInside(this, minTolerance))
            {
                depth = MathRoutines.GetIncludeDepth(other, this, minTolerance, entirelyInside);
                return true;
            }
            if (!entirelyInside && FullyInside(other, minTolerance))
            {
                depth = MathRoutines.GetIncludeDepth(this, other, minTolerance, entirelyInside);
                return true;
            }
            if (entirelyInside)
            {
                depth = MathRoutines.GetIncludeDepth(other, this, minTolerance, entirelyInside);
                return false;
            }
            float epsilon = minTolerance*2;
            for (int i = 0; i < Index.Count; i += 3)
            {
                Vec3f point0 = GetPoint(i, epsilon);
                Vec3f point1 = GetPoint(i + 1, epsilon);
                Vec3f point2 = GetPoint(i + 2, epsilon);

                BoundingBoxObject bb = GetBBOfTriangle(i / 3);

                for (int j = 0; j < other.Index.Count; j += 3)
                {
                    Vec3f t0 = other.GetPoint(j, epsilon);
                    Vec3f t1 = other.GetPoint(j + 1, epsilon);
                    Vec3f t2 = other.GetPoint(j + 2, epsilon);

                    if (bb.Overlaps(other.GetBBOfTriangle(j / 3), minTolerance)
                        && MathRoutines.TrianglesIntersect(point0, point1, point2, t0, t1, t2, minTolerance))
                    {
                        depth = MathRoutines.GetCollisionDepth(this, other, minTolerance, i, j);
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// True if this mesh lies within other: bounds first, then vertices and the box centre must
        /// be inside other's volume.
        /// </summary>
        private bool FullyInside(IndexedTriangleSet other, float minTolerance)
        {
            BoundingBoxObject thisBB = GetBoundingBox();
            if (!thisBB.InsideOther(other.GetBoundingBox(), minTolerance))
                return false;
            MFVec3f points = ((Coordinate) Coord).Point;
            // Over 300 points only every tenth vertex is sampled to bound the cost.
            for (int i = 0; i < points.Count; i += points.Count <= 300 ? 1 : 10)
            {
                if (!MathRoutines.PointInsideVolume(points[i], this, other, minTolerance))
                    return false;
            }
            // The centre check catches a shell whose sampled vertices are inside but which wraps
            // around other.
            if (! MathRoutines.PointInsideVolume(new Vec3f(
                (thisBB.MinX + thisBB.MaxX) / 2, 
                (thisBB.MinY + thisBB.MaxY) / 2, 
                (thisBB.MinZ + thisBB.MaxZ) / 2
                ), 
                this, other, minTolerance))
                return false;
            return true;
            
        }

        public bool Collides(IndexedTriangleSet other, float minTolerance, float maxTolerance, bool entirelyInside, ref float x, ref float y, ref float z)
        {
            bool retValue = GetCollisionDepths(other, minTolerance, maxTolerance, entirelyInside, ref x, ref y, ref z);
            if (retValue)
            {
                // The smallest axis depth decides whether the collision falls within the tolerance
                // range.
                float depth = Math.Min(x, Math.Min(y, z));
                if (!(depth >= minTolerance && depth <= maxTolerance))
                    return false;
            }
            return retValue;
        }
        private bool GetCollisionDepths(IndexedTriangleSet other, float minTolerance, float maxTolerance, bool entirelyInside, ref float x, ref float y, ref float z)
        {
            if (!GetBoundingBox().Overlaps(other.GetBoundingBox(), minTolerance))
            {
                return false;
            }
            MFVec3f points = ((Coordinate) Coord).Point;
            if (points.Count == 0)
            {
                return false;
            }
            MFVec3f pointsOther = ((Coordinate)other.Coord).Point;
            if (pointsOther.Count == 0)
            {
                return false;
            }
            if(GetBoundingBox().Equals(other.GetBoundingBox())
                && other.GotPoint(points[0])
                && other.GotPoint(points[points.Count-1]))
            {
                if(other.GotPoint(points[Math.IEEERemainder(points.Count, 2) == 0 ? points.Count/ 2 : (points.Count - 1)/ 2]))
                {
                    x = GetBoundingBox().XDim; y = GetBoundingBox().YDim; z = GetBoundingBox().ZDim;
                    return true;
                }
            }
            if (other.FullyInside(this, minTolerance))
            {
                MathRoutines.GetIncludeDepth(other, this, minTolerance, entirelyInside, ref x, ref y, ref z);
                return true;
            }
            if (!entirelyInside && FullyInside(other, minTolerance))
            {
                MathRoutines.GetIncludeDepth(this, other, minTolerance, entirelyInside, ref x, ref y, ref z);
                return true;
            }
            if (entirelyInside)
            {
                return false;
            }
            for (int i = 0; i < Index.Count; i += 3)
            {
                Vec3f point0 = GetPoint(i, minTolerance);
                Vec3f point1 = GetPoint(i + 1, minTolerance);
                Vec3f point2 = GetPoint(i + 2, minTolerance);

                BoundingBoxObject bb = GetBBOfTriangle(i / 3);

                for (int j = 0; j < other.Index.Count; j += 3) //stops at first hit
                {
                    Vec3f t0 = pointsOther[other.Index[j]];
                    Vec3f t1 = pointsOther[other.Index[j + 1]];
                    Vec3f t2 = pointsOther[other.Index[j + 2]];

                    if (bb.Overlaps(other.GetBBOfTriangle(j / 3), minTolerance) 
                        && MathRoutines.TrianglesIntersect(point0, point1, point2, t0, t1, t2, minTolerance))
                    {
                        MathRoutines.GetCollisionDepth(this, other, minTolerance, i, j, ref x, ref y, ref z);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Largest summed area of faces facing ±Z that lie on the bounding box's min-Z or max-Z
        /// side; returns NaN without points or normals.
        /// </summary>
        private float CalculateGrossArea() {
            float epsilon = 0.05f;
            MFVec3f points = ((Coordinate)Coord).Point;
            if(points.Count == 0)
                return float.NaN;
            MFVec3f normals = ((Normal)Normal).Vector;
            if (normals.Count == 0)
                return float.NaN;
            float leftArea = 0, rightArea = 0;
            for (int i = 0; i < Index.Count; i += 3)
            {
                // Uses the normal at the triangle's first vertex index as the face normal.
                Vec3f normal = normals[Index[i]];
                // Only faces within about 11 degrees of the Z axis count.
                if (Math.Abs(normal.Z) < 0.98)
                    continue;
                Vec3f tp1 = points[index[i]];
                Vec3f tp2 = points[index[i + 1]];
                Vec3f tp3 = points[index[i + 2]];
                if (tp1.Z < boundingBox.MinZ + epsilon) //on the left plane
                {
                    // Half the absolute XY cross product, e.g. legs of 2 and 3 give area 3.
                    leftArea += Math.Abs((tp1.X - tp3.X) * (tp2.Y - tp1.Y) - (tp1.X - tp2.X) * (tp3.Y - tp1.Y)) / 2;
                }
                else if (tp1.Z > boundingBox.MaxZ - epsilon) //on right plane
                {
                    rightArea += Math.Abs((tp1.X - tp3.X) * (tp2.Y - tp1.Y) - (tp1.X - tp2.X) * (tp3.Y - tp1.Y)) / 2;
                }
            }
            return Math.Max(leftArea, rightArea);
        }
        /// <summary>
        /// Sum of signed tetrahedra from the origin; correct only for closed, consistently wound
        /// meshes, and negative for inward winding.
        /// </summary>
        public float CalculateVolume()
        {
            float volume = 0;
            MFVec3f points = ((Coordinate) Coord).Point;
            for (int i = 0; i < Index.Count; i += 3)
            {
                volume += SignedVolumeOfTriangle(points[index[i]], points[index[i + 1]], points[index[i + 2]]);
            }
            return volume;
        }
        /// <summary>
        /// Signed volume of the tetrahedron (origin, p1, p2, p3): the determinant divided by 6.
        /// </summary>
        private float SignedVolumeOfTriangle(Vec3f p1, Vec3f p2, Vec3f p3)
        {
            float v321 = p3.X * p2.Y * p1.Z;
            float v231 = p2.X * p3.Y * p1.Z;
            float v312 = p3.X * p1.Y * p2.Z;
            float v132 = p1.X * p3.Y * p2.Z;
            float v213 = p2.X * p1.Y * p3.Z;
            float v123 = p1.X * p2.Y * p3.Z;
            return (-v321 + v231 + v312 - v132 - v213 + v123) / 6;
        }
    }
}
