using System;
using System.Linq;

namespace X3DSharp
{
    /// <summary>
    /// Static geometry helpers shared by the triangle-set collision code; tolerances are absolute,
    /// not relative to model size.
    /// </summary>
    public static class CommonMathRoutines
    {

        #region RelationToPlane Enum

        /// <summary>
        /// Result of testing a segment against a plane; OnPlane means the whole segment lies in the
        /// plane within the tolerance.
        /// </summary>
        public enum SegmentToPlanePosition
        {
            NoIntersection = 0,
            OnPlane = 1,
            PointIntersection = 2
        }

        #endregion
        /// <summary>
        /// Fixed tolerance used where no epsilon is passed in; values within 0.01 of zero are
        /// treated as zero.
        /// </summary>
        private const float localTolerance = 0.01f;
        /// <summary>
        /// Snaps small values to exactly zero so callers can compare with == 0.
        /// </summary>
        private static float EpsilonToZero(float v)
        {
            if (Math.Abs(v) > Math.Abs(localTolerance))
                return v;
            return 0;
        }
        private static float EpsilonToZero(float v, float epsilon)
        {
            if (Math.Abs(v) > Math.Abs(epsilon))
                return v;
            return 0;
        }
        /// <summary>
        /// Finds where segment s0-s1 crosses the plane through p with the given normal; point is
        /// written only on PointIntersection.
        /// </summary>
        public static SegmentToPlanePosition SegmentIntersectPlane(Vec3f s0, Vec3f s1, Vec3f p, Vec3f normal,
            float epsilon, ref Vec3f point)
        {
            Vec3f v = s1 - s0;
            Vec3f w = s0 - p;
            float det = normal * v;
            // Signed distance of s0 from the plane (scaled by the normal's length), snapped to
            // zero when within epsilon.
            float d = EpsilonToZero(- (normal * w), epsilon);
            // A near-zero det means the segment runs parallel to the plane, so it lies either in
            // it or beside it.
            if (Math.Abs(det) <= epsilon)
            {
                if(d == 0)
                    return SegmentToPlanePosition.OnPlane;
                return SegmentToPlanePosition.NoIntersection;
            }
            // r is the fraction along s0-s1; e.g. d = 2 and det = 4 give r = 0.5, the segment
            // midpoint.
            float r = d / det;
            if ( r < 0 || r > 1 ) //point outside segment
                return SegmentToPlanePosition.NoIntersection;

            point = s0 + v * r;
            return SegmentToPlanePosition.PointIntersection;
        }
        /// <summary>
        /// Returns 3 if the whole triangle lies in the plane, 2 with c0-c1 as the cut or in-plane
        /// edge, 1 with only c0 when the plane just touches one point, and 0 otherwise.
        /// </summary>
        public static int TriangleIntersectByPlane(Vec3f t0, Vec3f t1, Vec3f t2, Vec3f p, Vec3f n, float delta, ref Vec3f c0, ref Vec3f c1)
        {
            Vec3f result = null;
            SegmentToPlanePosition sp = SegmentIntersectPlane(t0, t1, p, n, delta, ref result);
            Vec3f result2 = null;
            SegmentToPlanePosition sp2 = SegmentIntersectPlane(t1, t2, p, n, delta, ref result2);
            Vec3f result3 = null;
            SegmentToPlanePosition sp3 = SegmentIntersectPlane(t2, t0, p, n, delta, ref result3);
            // Checked first so a fully coplanar triangle is not reported as a single in-plane
            // edge.
            if (sp == sp2 && sp2 == sp3 && sp3 == SegmentToPlanePosition.OnPlane)
            {
                return 3;
            }
            if (sp == SegmentToPlanePosition.OnPlane)
            {
                c0 = t0;
                c1 = t1;
                return 2;
            }
            if (sp2 == SegmentToPlanePosition.OnPlane)
            {
                c0 = t1;
                c1 = t2;
                return 2;
            }
            if (sp3 == SegmentToPlanePosition.OnPlane)
            {
                c0 = t2;
                c1 = t0;
                return 2;
            }

            if (sp == SegmentToPlanePosition.PointIntersection)
            {
                // A plane through a vertex hits both edges meeting there at the same point; the
                // SameCoordinates check keeps that from being taken as two distinct ends.
                if (sp2 == SegmentToPlanePosition.PointIntersection && !result.SameCoordinates(result2, delta))
                {
                    c0 = result;
                    c1 = result2;
                    return 2;
                }
                else if (sp3 == SegmentToPlanePosition.PointIntersection && !result.SameCoordinates(result3, delta))
                {
                    c0 = result;
                    c1 = result3;
                    return 2;
                }
                else
                {
                    c0 = result;
                    return 1;
                }
            }
            else if (sp2 == SegmentToPlanePosition.PointIntersection)
            {
                if (sp3 == SegmentToPlanePosition.PointIntersection && !result2.SameCoordinates(result3, delta))
                {
                    c0 = result2;
                    c1 = result3;
                    return 2;
                }
                else
                {
                    c0 = result2;
                    return 1;
                }
            }
            else if (sp3 == SegmentToPlanePosition.PointIntersection)
            {
                c0 = result3;
                return 1;
            }
            return 0;
        }
        
        /// <summary>
        /// Tests whether two 2D segments cross at interior points; touching ends or collinear
        /// overlap return false.
        /// </summary>
        public static bool SegmentsIntersect2D(float x11, float y11, float x12, float y12, float x21, float y21, float x22, float y22, float epsilon)
        {
            float maxx1 = Math.Max(x11, x12);
            float minx1 = Math.Min(x11, x12);
            float maxx2 = Math.Max(x21, x22);
            float minx2 = Math.Min(x21, x22);
            float maxy1 = Math.Max(y11, y12);
            float miny1 = Math.Min(y11, y12);
            float maxy2 = Math.Max(y21, y22);
            float miny2 = Math.Min(y21, y22);
            //faster
            if (! BoundingBoxObject.Overlap(minx1, maxx1, miny1, maxy1, minx2, maxx2, miny2, maxy2, epsilon))
                return false;

            float x2minusx1 = x12 - x11; float 
         x3minusx1 = x21 - x11; float 
         x4minusx1 = x22 - x11;
            float y2minusy1 = y12 - y11; float 
         y3minusy1 = y21 - y11; float 
         y4minusy1 = y22 - y11;
            float dot3 = x3minusx1 * x2minusx1 + y3minusy1 * y2minusy1;
            float dot4 = x4minusx1 * x2minusx1 + y4minusy1 * y2minusy1;
            // cross3 and cross4 are the sides of segment 1 on which the ends of segment 2 lie;
            // their product must be negative for segment 2 to straddle it.
            float cross3 = -x3minusx1 * y2minusy1 + y3minusy1 * x2minusx1;
            float cross4 = -x4minusx1 * y2minusy1 + y4minusy1 * x2minusx1;
            float intersectionX, magic;
            if (cross4 - cross3 == 0) return false;
            magic = cross4 * cross3;
            if (magic >= 0) return false;
            // intersectionX is the crossing point's projection onto segment 1, scaled by its
            // squared length, so it must lie strictly between 0 and that length squared.
            intersectionX = (dot3 * cross4 - cross3 * dot4) / (cross4 - cross3);
            magic = x2minusx1*x2minusx1 + (y2minusy1)*(y2minusy1);
            return (0 < intersectionX && intersectionX < magic);
        } // END segments_intersect 2D

        /// <summary>
        /// Barycentric test with strict inequalities, so points on an edge or vertex count as
        /// outside.
        /// </summary>
        public static bool PointInsideTriangle2D(float tx1, float ty1, float tx2, float ty2, float tx3, float ty3, float px, float py) //special 2d functions
        {
            float v0x = tx3 - tx1;
            float v0y = ty3 - ty1;
            float v1x = tx2 - tx1;
            float v1y = ty2 - ty1;
            float v2x = px - tx1;
            float v2y = py - ty1;
            float b = v0x * v0x + v0y * v0y;
            float c = v0x * v1x + v0y * v1y;
            float d = v0x * v2x + v0y * v2y;
            float e = v1x * v1x + v1y * v1y;
            float f = v1x * v2x + v1y * v2y;
            // A degenerate triangle makes this division by zero, and the comparisons below then
            // return false.
            float h = 1 / (b*e - c*c);
            float u = (e * d - c * f)*h;
            float v = (b * f - c * d)*h;
            return (u > 0) && (v > 0) && (u + v < 1);

        }
        /// <summary>
        /// Returns false unless the point lies within 0.01 of the triangle's plane, then tests in
        /// the 2D projection that drops the normal's largest axis.
        /// </summary>
        public static bool PointInsideTriangle(Vec3f t0, Vec3f t1, Vec3f t2, Vec3f point, float epsilon)
        {
            Vec3f vec1, vec2;
            vec1 = t1 - t0;
            vec2 = t2 - t0;
            Vec3f n = Vec3f.Cross(vec1, vec2);
            n.Normalize();
            float d = -(n * t0);  //the 'ax + by + cz + d = 0' thingy
            float p = EpsilonToZero(n * point + d); //if it's 0 then the point is on the same plane as the triangle.
            if (p != 0)
                return false;

            // The projection onto the plane dropping the normal's dominant axis keeps the triangle
            // from collapsing to a line.
            int x = 0, y = 1;
            GetProjections(n, ref x, ref y);
            return PointInsideTriangle2D(t0[x], t0[y], 
                t1[x], t1[y],
                t2[x], t2[y], 
                point[x], point[y]);
        }
        
        /// <summary>
        /// Distance from a point to a triangle: the perpendicular distance when its projection
        /// falls inside, otherwise the distance to the nearest edge.
        /// </summary>
        public static float DistanceToTriangle(Vec3f point, Vec3f t0, Vec3f t1, Vec3f t2)
        {
            Vec3f n = Vec3f.Cross(t1 - t0, t2 - t0);
            n.Normalize();
            float signedDistToPlane = EpsilonToZero(n * point - n * t0);
            float distToPlane = Math.Abs(signedDistToPlane); //distance between triangle plane and the point

            // The signed distance moves the point along n onto the plane from either side.
            Vec3f pointOnPlane = (point - n * signedDistToPlane); //point moved along n so its on the triangle plane

            int x = 0, y = 1;
            GetProjections(n, ref x, ref y);

            bool inside = PointInsideTriangle2D(t0[x], t0[y],
                t1[x], t1[y],
                t2[x], t2[y],
                pointOnPlane[x], pointOnPlane[y]);

            if (distToPlane == 0) //The point is on the triangle plane. Then just check if it's inside the triangle
            {
                if (inside)
                    return 0;
                else
                    return CalcDistanceToTriangleSide(point, t0, t1, t2); 
            }
            else //the point is not on the triangle plane
            {
                if (inside) //there is an orthogonal distance to the point that is what we want so we return it
                    return distToPlane;
                else //we need to find out the distance depending on where the point is relative to the triangle
                    return CalcDistanceToTriangleSide(point, t0, t1, t2);
            }

        }

        /// <summary>
        /// Picks the edge nearest to the point and measures to it.
        /// </summary>
        private static float CalcDistanceToTriangleSide(Vec3f point, Vec3f t0, Vec3f t1, Vec3f t2)
        {
            Vec3f a, b;
            float d0, d1, d2, maxUatLength;
            d0 = DistanceToEdge(point, t1, t2);
            d1 = DistanceToEdge(point, t2, t0);
            d2 = DistanceToEdge(point, t0, t1);
            maxUatLength = Math.Min(d0, Math.Min(d1, d2));
            a = t0;
            b = t1;

            if(maxUatLength == d0)
            {
                a = t1; b = t2;  // point t0 is here not used.
            }
            else if(maxUatLength == d1)
            {
                b = t2; //t1 is not used.
            }
            return DistanceToEdge(point, a, b);
        }
        private static float DistanceToEdge(Vec3f point, Vec3f x1, Vec3f x2)
        {
            Vec3f x2tox1 = x2 - x1;
            x2tox1.Normalize();
            Vec3f panPlane = point - x1;
            float panToX1 = panPlane * x2tox1;
            panPlane = x2tox1 * panToX1 + x1;
            if (PointOnSegment(panPlane, x1, x2, localTolerance))
                return point.Distance(panPlane);
            return Math.Min(point.Distance(x1), point.Distance(x2));
        }
        /// <summary>
        /// Unsigned distance from the point to the triangle's plane, snapped to zero within 0.01.
        /// </summary>
        public static float DistanceToTrianglePlane(Vec3f point, Vec3f t0, Vec3f t1, Vec3f t2)
        {
            Vec3f n = Vec3f.Cross(t1 - t0, t2 - t0);
            n.Normalize();
            return EpsilonToZero(Math.Abs(n * point - n * t0)); //distance between triangle plane and the point
        }
        /// <summary>
        /// A point is on the segment only if it lies within epsilon in all three axis-plane
        /// projections (XY, YZ, ZX).
        /// </summary>
        public static bool PointOnSegment(Vec3f p, Vec3f s0, Vec3f s1, float epsilon)
        {
            float d0 = DistanceToSegment2D(p.X, p.Y, s1.X, s1.Y, s0.X, s0.Y);
            if (d0 > epsilon)
                return false;
            float d1 = DistanceToSegment2D(p.Y, p.Z, s1.Y, s1.Z, s0.Y, s0.Z);
            if (d1 > epsilon)
                return false;
            float d2 = DistanceToSegment2D(p.Z, p.X, s1.Z, s1.X, s0.Z, s0.X);
            if (d2 > epsilon)
                return false;
            return true;
        }

        /// <summary>
        /// Distance from p to segment a-b; r is the projection parameter along a-b, and outside
        /// 0..1 the nearer end is used.
        /// </summary>
        public static float DistanceToSegment2D(float px, float py, float ax, float ay, float bx, float by)
        {
            float r_numerator = (px - ax) * (bx - ax) + (py - ay) * (by - ay);
            float r_denomenator = (bx - ax) * (bx - ax) + (by - ay) * (by - ay);
            // A zero-length segment makes r_denomenator zero and the results NaN or infinite.
            float r = r_numerator / r_denomenator;
            float s = ((ay - py) * (bx - ax) - (ax - px) * (by - ay)) / r_denomenator;
            double distanceLine = Math.Abs(s) * Math.Sqrt(r_denomenator);

            if (!((r < 0) || (r > 1)))
                return (float)distanceLine;

            else
            {
                float dist1 = (px - ax) * (px - ax) + (py - ay) * (py - ay);
                float dist2 = (px - bx) * (px - bx) + (py - by) * (py - by);
                if (dist1 < dist2)
                    distanceLine = Math.Sqrt(dist1);
                else
                    distanceLine = Math.Sqrt(dist2);
                return (float)distanceLine;
            }
        }

        /// <summary>
        /// Same as DistanceToSegment2D but for the infinite line, with no clamping to the ends.
        /// </summary>
        public static float DistanceToLine2D(float px, float py, float ax, float ay, float bx, float by)
        {
            float r_numerator = (px - ax) * (bx - ax) + (py - ay) * (by - ay);
            float r_denomenator = (bx - ax) * (bx - ax) + (by - ay) * (by - ay);
            float r = r_numerator / r_denomenator;
            float s = ((ay - py) * (bx - ax) - (ax - px) * (by - ay)) / r_denomenator;
            double distanceLine = Math.Abs(s) * Math.Sqrt(r_denomenator);

            return (float)distanceLine;
        }

        /// <summary>
        /// True only for a proper crossing through the triangle's interior; touching an edge or
        /// vertex, or an end lying in the plane, returns false.
        /// </summary>
        public static bool SegmentIntersectTriangle(Vec3f s0, Vec3f s1, Vec3f t0, Vec3f t1, Vec3f t2,
            float epsilon)
        {
            Vec3f normal = Vec3f.Cross(t1 - t0, t2 - t0);
            normal.Normalize();
            float d = -(normal * t0);
            // The normal is normalized here, so this 0.01 snap is an absolute distance.
            float t0onPlane = EpsilonToZero(normal * s0 + d);
            float vs1 = EpsilonToZero(normal * s1 + d);
            if (t0onPlane == 0 || vs1 == 0) //If one of the segments ends is on the same plane as the triangle,
                return false;              //then they will touch eachother

            int x = 0, y = 1;
            GetProjections(normal, ref x, ref y);
            Vec3f point = new Vec3f();
            SegmentToPlanePosition r = SegmentIntersectPlane(s0, s1, t0, normal, epsilon, ref point);
            if (r == SegmentToPlanePosition.NoIntersection)
                return false;
            if(r == SegmentToPlanePosition.PointIntersection) //if the line touches the edge it is not an intersection
            {
                if (s0.SameCoordinates(point, epsilon))
                    return false;
                if (s1.SameCoordinates(point, epsilon))
                    return false;
                if (PointOnSegment(point, t0, t1, epsilon))
                    return false;
                if (PointOnSegment(point, t1, t2, epsilon))
                    return false;
                if (PointOnSegment(point, t2, t0, epsilon))
                    return false;
                else
                    return PointInsideTriangle2D(t0[x],
                        t0[y],
                        t1[x],
                        t1[y],
                        t2[x],
                        t2[y],
                        point[x],
                        point[y]);
            }
            return false;
        }
        /// <summary>
        /// Same test with a normalized normal, also giving the crossing point; it rejects early
        /// only when both ends lie strictly on one side.
        /// </summary>
        public static bool SegmentIntersectTriangle(Vec3f s0, Vec3f s1, Vec3f t0, Vec3f t1, Vec3f t2,
            float epsilon, ref Vec3f cross)
        {
            Vec3f normal = Vec3f.Cross(t1 - t0, t2 - t0);
            normal.Normalize();
            float d = -(normal * t0);
            float t0onPlane = EpsilonToZero(normal * s0 + d);
            float vs1 = EpsilonToZero(normal * s1 + d);
            if (Math.Sign(vs1) == Math.Sign(t0onPlane) && vs1 != 0)
            {
                return false;
            }
            int x = 0, y = 1;
            GetProjections(normal, ref x, ref y);
            SegmentToPlanePosition r = SegmentIntersectPlane(s0, s1, t0, normal, epsilon, ref cross);
            if (r == SegmentToPlanePosition.NoIntersection)
                return false;
            if (r == SegmentToPlanePosition.PointIntersection) //if the line touches the edge it is not an intersection
            {
                if (s0.SameCoordinates(cross, epsilon))
                    return false;
                if (s1.SameCoordinates(cross, epsilon))
                    return false;
                if (PointOnSegment(cross, t0, t1, epsilon))
                    return false;
                if (PointOnSegment(cross, t1, t2, epsilon))
                    return false;
                if (PointOnSegment(cross, t2, t0, epsilon))
                    return false;
                return PointInsideTriangle2D(t0[x],
                        t0[y],
                        t1[x],
                        t1[y],
                        t2[x],
                        t2[y],
                        cross[x],
                        cross[y]);
            }
            return false;
        }
        /// <summary>
        /// Picks the two axes to keep when projecting onto the plane, dropping the normal's largest
        /// component; ties between X and Y drop X, ties involving Z drop Z.
        /// </summary>
        public static void GetProjections(Vec3f normal, ref int x, ref int y)
        {
            float aX = Math.Abs(normal.X);
            float aY = Math.Abs(normal.Y);
            float aZ = Math.Abs(normal.Z);

            if (aX >= aY && aX > aZ)
            {
                x = 1;
                y = 2;
            }
            else if (aY > aX && aY > aZ)
            {
                x = 0;
                y = 2;
            }
            else
            {
                x = 0;
                y = 1;
            }
        }
        /// <summary>
        /// Rotates (x, y) by the angle given by cosine c and sine s, then maps its direction to a
        /// monotonic pseudo-angle in roughly 0..4 without trigonometry; the zero vector gives 0.
        /// </summary>
        public static float AngleCriteria(float c, float s, float x, float y)
        {
            float dX = x;
            x = x * c + y * s;
            y = -dX * s + y * c;
            dX = (float)Math.Sqrt(x * x + y * y);
            if(dX > 0)
            {
                if (x > 0)
                {
                    // Small positive slopes up to 0.000005 still count as the first quadrant band.
                    if (y / x <= 0.000005f)
                    {
                        return -y / dX;
                    }
                    else
                    {
                        return 3 + x / dX;
                    }
                }
                else
                {
                    if (y <= 0)
                    {
                        return 1 - x / dX;
                    }
                    else
                    {
                        return 2 + y / dX;
                    }
                }
            }
            else
            {
                return dX;
            }
        }
    }
}
