using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace X3DSharp
{
    /// <summary>
    /// Polygonf data structure which define
    /// list of vertexes and only if need also face normal vector.
    /// </summary>
    public class Polygonf
    {
        private List<Vec3f> points;

        public List<Vec3f> Points
        {
            get { return points; }
            set { points = value; }
        }
        private Vec3f normal;
        public Vec3f Normal
        {
            get { return normal; }
            set { normal = value; }
        }
        /// <summary>
        /// if polygons were constructed via polygon shifitng - construction methode this polygon will be an inner polygon
        /// </summary>
        public bool IsInner = false;

        private BoundingBoxObject bb;

        public Polygonf(List<Vec3f> pointList)
        {
            this.points = pointList;
        }
        /// <summary>
        /// Each index must lie inside coords or this throws; repeated indices repeat the point.
        /// </summary>
        public Polygonf(List<int> indexes, List<Vec3f> coords)
        {
            this.points = new List<Vec3f>();
            for (int i = 0; i < indexes.Count; i++)
            {
                this.points.Add(coords[indexes[i]]);
            }
        }

        /// <summary>
        /// Requires at least one point; the first point is printed again at the end to close the
        /// outline.
        /// </summary>
        public string PrintToString()
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < points.Count; i++)
            {
                sb.Append(points[i].X);
                sb.Append(";");
                sb.Append(points[i].Y);
                sb.Append(";");
                sb.Append(points[i].Z);
                sb.Append(";");
                sb.AppendLine(i.ToString());
            }
            sb.AppendLine(points[0].X + ";" + points[0].Y + ";" + points[0].Z + ";");
            return sb.ToString();
        }
        /// <summary>
        /// Calculates the area of the specified projection of this polygon
        /// </summary>
        public float GetProjectionArea(int xAxis, int yAxis)
        {
            float area = 0;
            // j starts at the last point so the closing edge from last back to first is included.
            int j = points.Count - 1;
            for (int i = 0; i < points.Count; j = i++)
            {
                // Shoelace-style sum over edges in the chosen two axes; the absolute value makes
                // the result independent of winding, e.g. the unit square gives 1.
                area += (points[j][xAxis] + points[i][xAxis]) * (points[j][yAxis] - points[i][yAxis]);
            }
            return Math.Abs(area / 2);
        }
        /// <summary>
        /// Calculates length of the specified projection of this polygon
        /// </summary>
        public float GetProjectionLength(int xAxis, int yAxis)
        {
            // Summed in double and then cast to float; an empty polygon gives 0.
            double length = 0;
            int j = points.Count - 1;
            for (int i = 0; i < points.Count; j = i++)
            {
                length += Math.Sqrt((points[i][xAxis] - points[j][xAxis]) * (points[i][xAxis] - points[j][xAxis]) +
                    (points[i][yAxis] - points[j][yAxis]) * (points[i][yAxis] - points[j][yAxis]));
            }
            return (float)length;
        }

        public BoundingBoxObject BoundedBy
        {
            get
            {
                // Built once and cached, so later changes to Points are not reflected in the box.
                if (this.bb == null)
                    this.bb = new BoundingBoxObject(this);

                return this.bb;
            }
        }

        /// <summary>
        /// Performs a point-in-polygon test with epsilon stripe 
        /// on supplied projections (xAxis and yAxis values). 
        /// Outer polygons should take sideContains == true, 
        /// inner polygons sideContains == false.
        /// </summary>
        public bool Contains(Vec3f point, float epsilon, int xAxis, int yAxis, bool sideContains)
        {
            // Quick rejection using the bounding box widened by epsilon in the chosen projection.
            if (!this.BoundedBy.Overlaps2D(point, epsilon, xAxis, yAxis))
            {
                return false;
            }

            // check whether point coincides with any edge
            Vec3f p0 = points[points.Count - 1], p1;
            for (int i = 0; i < points.Count; i++)
            {
                p1 = points[i];
                if (CommonMathRoutines.DistanceToSegment2D(point[xAxis], point[yAxis], p0[xAxis],
                    p0[yAxis], p1[xAxis], p1[yAxis]) < epsilon)
                {
                    return sideContains;
                }
                p0 = p1;
            }


            // The ray starts one box-width left of the box minimum, so its start is always outside
            // the polygon.
            float x = bb[xAxis, 0] - (bb[xAxis, 1] - bb[xAxis, 0]);
            
            float y = point[yAxis];
            // The axis dropped by the projection is zeroed on each hit so duplicate hits compare
            // only in the projected plane; XY projection is the default.
            int ignoreAxis = 2;
            if (xAxis == 1 && yAxis == 2) // YZ Projection
            {
                ignoreAxis = 0;
            }
            else if (xAxis == 0 && yAxis == 2) // XZ Projection
            {
                ignoreAxis = 1;
            }

            List<Vec3f> intersectPoints = new List<Vec3f>();
            
            p0 = points[points.Count - 1];
            for (int i = 0; i < points.Count; i++)
            {
                Vec3f p3 = points[i];
                if (CommonMathRoutines.SegmentsIntersect2D(x, y, point[xAxis], point[yAxis], p0[xAxis],
                    p0[yAxis], p3[xAxis], p3[yAxis], epsilon))
                {
                    
                    Vec3f projPoint = point.Projection(p0, p3);
                    // override that axis with 0
                    projPoint[ignoreAxis] = 0;
                    
                    bool pointAlreadyExist = false;
                    for (int j = 0; j < intersectPoints.Count; j++)
                    {
                        // Hits within epsilon of an earlier one, such as a ray through a shared
                        // corner, are counted once.
                        if (projPoint.SameCoordinates(intersectPoints[j], epsilon))
                        {
                            // this intersection point is a corner point and already exists
                            pointAlreadyExist = true;
                            break;
                        }
                    }
                    if (!pointAlreadyExist)
                    {
                        // new intersectPoint is a valid one
                        intersectPoints.Add(projPoint);
                    }
                }
                p0 = p3;
            }

            // if the intersections count % 2 == 0, then the horizontal line intersects 
            // the polygon even number of times, so the point is outside the polygon

            return !(Math.IEEERemainder(intersectPoints.Count, 2) == 0);

        }
    }
}
