/*
 * Holds an indexed face mesh: a coordinate node plus a flat index list in which each face is a run
 * of point indices closed by -1. A mesh can be built from a list of polygons, which copies every
 * vertex with no sharing. Optimize then rewrites the points and indices in place so that equal
 * coordinates share one entry. ToString writes an X3D-style text block of the core fields.
 * PrintToString dumps each face's vertices as semicolon-separated lines, repeating the first
 * vertex to close the loop. Both Optimize and PrintToString cast Coord to Coordinate, and the
 * bounding box is built on first request and kept afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace X3DSharp
{
    /// <summary>
    /// IndexedFaceSet node in X3D.
    /// 
    /// see http://www.web3d.org/documents/specifications/19775-1/V3.2/Part01/components/rendering.html#IndexedFaceSet
    /// </summary>
    public class IndexedFaceSet : X3DComposedGeometryNode
    {
        /// <summary>
        /// Source of every index in the face list; the polygon constructor stores a Coordinate
        /// here, and Optimize and PrintToString require one.
        /// </summary>
        private X3DCoordinateNode coord;
        private X3DNormalNode normal;
        private X3DTextureCoordinateNode texCoord;
        /// <summary>
        /// Flat face list: each face is a run of indices into the coordinate points, ended by -1.
        /// It starts as an empty list, so a default-constructed node can be filled by Add without
        /// calling the setter first.
        /// </summary>
        private MFInt32 index = new MFInt32();
        protected Matrix4f transformationMatrix;
        private MFInt32 internals = new MFInt32();
        /// <summary>
        /// Solid, Ccw and Convex start true; ToString writes each one as TRUE or FALSE.
        /// </summary>
        private bool solid = true;
        private bool ccw = true;
        private bool convex = true;
        private float creaseAngle;
        /// <summary>
        /// Created on the first GetBoundingBox call and reused by every later call.
        /// </summary>
        protected BoundingBoxObject boundingBox;

        //==========================================================================================================
        /// <summary>
        /// Standard constructor
        /// </summary>
        public IndexedFaceSet()
        {
        }

        /// <summary>
        /// Copies every vertex of every polygon into a new Coordinate in order, so a corner shared
        /// by two polygons is stored twice. For example, two triangles give six points and the
        /// index list 0 1 2 -1 3 4 5 -1. Optimize can merge the duplicates afterwards.
        /// </summary>
        public IndexedFaceSet(List<Polygonf> polygons)
        {
            // build IFS from polygon list
            Coordinate coord = new Coordinate();
            // The Normal node is attached empty; no normals are computed from the polygons.
            Normal normal = new Normal();

            MFInt32 index = new MFInt32();
            for (int i = 0; i < polygons.Count; i++)
            {
                for (int j = 0; j < polygons[i].Points.Count; j++)
                {
                    coord.Point.Add(polygons[i].Points[j]);
                    // The point just appended is always the last one, so its index is Count - 1.
                    index.Add(coord.Point.Count - 1);
                }
                // Closes the current polygon's face, including after the final polygon.
                index.Add(-1);
            }
            Coord = coord;
            this.Normal = normal;
            Index = index;
        }
        #region static
        /// <summary>
        /// Equality for the vertex-merging dictionary in Optimize: vectors match only when all
        /// three components are exactly equal, so points that differ by any rounding stay separate.
        /// </summary>
        internal class Vec3fComparer : IEqualityComparer<Vec3f>
        {
            #region IEqualityComparer<Vec3f> Members

            public bool Equals(Vec3f x, Vec3f y)
            {
                // A NaN component never compares equal, so a point containing NaN is never merged
                // with another.
                return x.X == y.X && x.Y == y.Y && x.Z == y.Z;
            }

            public int GetHashCode(Vec3f obj)
            {
                // Uses the truncated sum of the components. Equal vectors always give equal sums,
                // so the hash agrees with Equals, but many points share a value; for example,
                // (1,0,0), (0,1,0) and (0.5,0.5,0) all hash to 1.
                return (int)(obj.X + obj.Y + obj.Z);
            }

            #endregion
        }
        #endregion
        //==========================================================================================================

        //==========================================================================================================
        #region X3DNode Members

        public X3DCoordinateNode Coord
        {
            get
            {
                return this.coord;
            }
            set
            {
                this.coord = value;
            }
        }

        public X3DNormalNode Normal
        {
            get
            {
                return this.normal;
            }
            set
            {
                this.normal = value;
            }
        }

        public X3DTextureCoordinateNode TexCoord
        {
            get
            {
                return this.texCoord;
            }
            set
            {
                this.texCoord = value;
            }
        }

        public MFInt32 Index
        {
            get
            {
                return this.index;
            }
            set
            {
                this.index = value;
            }
        }

        public Matrix4f TransformationMatrix
        {
            get
            {
                return this.transformationMatrix;
            }
            set
            {
                this.transformationMatrix = value;
            }
        }

        public MFInt32 Internals
        {
            get
            {
                return this.internals;
            }
            set
            {
                this.internals = value;
            }
        }

        public bool Solid
        {
            get
            {
                return solid;
            }
            set
            {
                solid = value;
            }
        }

        public bool Ccw
        {
            get
            {
                return ccw;
            }
            set
            {
                ccw = value;
            }
        }

        public bool Convex
        {
            get
            {
                return convex;
            }
            set
            {
                convex = value;
            }
        }

        public float CreaseAngle
        {
            get
            {
                return creaseAngle;
            }
            set
            {
                creaseAngle = value;
            }
        }


        /// <summary>
        /// Builds the box from this node on the first call only. Later changes to Coord or Index do
        /// not rebuild it.
        /// </summary>
        public BoundingBoxObject GetBoundingBox()
        {
            if (this.boundingBox == null)
                this.boundingBox = new BoundingBoxObject(this);

            return this.boundingBox;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("IndexedFaceSet {\n");
            // Coord must be set, because its ToString is called directly. Normal and TexCoord are
            // not written to the output.
            sb.Append(String.Format("\tcoord {0}\n", Coord.ToString()));
            sb.Append(String.Format("\tcoordIndex [{0}]\n", this.index.ToString()));
            sb.Append(String.Format("\tsolid {0}\n", (solid ? "TRUE" : "FALSE")));
            sb.Append(String.Format("\tccw {0}\n", (ccw ? "TRUE" : "FALSE")));
            sb.Append(String.Format("\tconvex {0}\n", (convex ? "TRUE" : "FALSE")));
            sb.Append(String.Format("\tcreaseAngle {0}\n", creaseAngle));
            sb.Append("}\n");
            return sb.ToString();
        }

        #endregion

        #region X3DNode Members

        string id;
        public string Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        #endregion
        /// <summary>
        /// Removes all redundant vertices by updating the indices attribute of the node
        /// </summary>
        public void Optimize()
        {
            // The cast requires Coord to be a Coordinate; any other X3DCoordinateNode throws
            // InvalidCastException.
            Coordinate coordinate = (Coordinate)Coord;
            // First pass: expands the faces into one point per index entry, so the original point
            // list can be cleared and rebuilt. Entries other than -1 that are not below the point
            // count are dropped from their face.
            MFVec3f tempList = new MFVec3f();
            MFInt32 indices = new MFInt32();
            foreach (int i in Index)
            {
                if (i == -1)
                {
                    indices.Add(-1);
                }
                else if (i < coordinate.Point.Count)
                {
                    indices.Add(tempList.Count);
                    tempList.Add(coordinate.Point[i]);
                }
            }

            // Both lists are cleared in place, so any other holder of this Point list or Index
            // object sees the rebuilt data.
            coordinate.Point.Clear();
            Index.Clear();

            // Second pass: maps each distinct coordinate to the first new index it was given. For
            // example, points A,B,C,A with index 0 1 2 -1 3 2 1 -1 become points A,B,C with index
            // 0 1 2 -1 0 2 1 -1. Points that no face referenced are gone afterwards.
            Dictionary<Vec3f, int> pointMap = new Dictionary<Vec3f, int>(new Vec3fComparer());
            foreach (int i in indices)
            {
                if (i == -1)
                {
                    Index.Add(-1);
                    continue;
                }
                Vec3f p = tempList[i];

                if (pointMap.ContainsKey(p))
                {
                    int mappedIndex = pointMap[p];
                    //set index to the corresponding vertex
                    Index.Add(mappedIndex);
                }
                else
                {
                    // this vertex was not stored before
                    int newIndex = coordinate.Point.Count;

                    coordinate.Point.Add(p);
                    Index.Add(newIndex);
                    pointMap.Add(p, newIndex);
                }
            }
        }

        /// <summary>
        /// Prints the faces as text. Each face gets a header line '&lt;***&gt;n' with its face
        /// number, then one 'X;Y;Z;' line per vertex, then its first vertex again at the -1 to
        /// close the loop. For example, index 0 1 2 -1 prints header 0, v0, v1, v2, v0. Index must
        /// be non-empty and Coord must be a Coordinate.
        /// </summary>
        public string PrintToString()
        {
            StringBuilder sb = new StringBuilder();
            MFVec3f vecs = ((Coordinate)Coord).Point;
            // First vertex of the current face, kept so it can be repeated when the face closes.
            Vec3f prevVec = vecs[index[0]];
            int count = 0;
            sb.AppendLine("<***>" + count);
            for (int i = 0; i < index.Count; i++)
            {
                if (index[i] == -1)
                {
                    sb.AppendLine(prevVec.X + ";" + prevVec.Y + ";" + prevVec.Z + ";");
                    count++;
                    // No new header is written after the final -1. If the list does not end in -1,
                    // the last face is printed without its closing vertex.
                    if (i != index.Count - 1)
                    {
                        sb.AppendLine("<***>" + count);
                        // Looks ahead to the first vertex of the next face.
                        prevVec = vecs[index[i + 1]];
                    }
                }
                else
                {
                    Vec3f vec = vecs[index[i]];
                    sb.AppendLine(vec.X + ";" + vec.Y + ";" + vec.Z + ";");
                }

            }
            return sb.ToString();
        }
    }
}
