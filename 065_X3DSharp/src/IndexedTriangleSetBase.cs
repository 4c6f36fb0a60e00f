/*
 * Holds a triangle mesh as a point list plus a flat index list in which every three entries form
 * one triangle, with normals, and runs geometry operations on it. Bounding boxes of the whole mesh
 * and of each triangle are built lazily and cached in fields, so Rebound or SetBoundingBox must
 * follow vertex edits. GetFacedSet welds near points in GetOptimizedIndexes, groups near-coplanar
 * triangles, turns each group into an outline through Enrich and GetIndexes, and then averages
 * vertex normals in Smooth. Cut intersects each triangle with a plane, merges the crossing points
 * and joins the segments into polygons in WalkSegments, optionally ordered outer-then-inner by
 * OrganizePolygons. The static lengthDelta tolerance is shared by all instances and reset by
 * GetFacedSet and Cut, so helpers use whichever value was set last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace X3DSharp
{
    public class IndexedTriangleSetBase : X3DComposedGeometryNode
    {
        /// <summary>
        /// Simplify acts only when the triangle count, index.Count / 3 with integer division,
        /// exceeds this value; e.g. 75003 entries give 25001 triangles and trigger it, while 75000
        /// entries give exactly 25000 and do not.
        /// </summary>
        private static int triangleLimit = 25000;
        /// <summary>
        /// Static, so one value serves every instance. GetFacedSet sets it to min(0.01, smallest
        /// box side / 50000) and Cut sets it to min(0.005, smallest box side / 2500). For example,
        /// a box of 10 x 2 x 4 in Cut gives min(0.005, 2 / 2500 = 0.0008) = 0.0008.
        /// </summary>
        protected static float lengthDelta = 0.01f;

        string id;
        uint id2;
        protected X3DCoordinateNode coord;
        protected X3DNormalNode normal;
        protected X3DTextureCoordinateNode texCoord;
        /// <summary>
        /// Passed on unchanged to the IndexedFaceSet objects built by GetFacedSet and
        /// GetProjectionIFS.
        /// </summary>
        protected Matrix4f transformationMatrix;
        /// <summary>
        /// Cached box of the whole mesh. GetBoundingBox fills it on first use, and only Rebound or
        /// SetBoundingBox replace it.
        /// </summary>
        protected BoundingBoxObject boundingBox;
        /// <summary>
        /// Per-triangle boxes, built once by GetBBOfTriangle. Rebound does not touch them, so after
        /// vertex edits they stay as they were unless BoundingBoxes is set to null.
        /// </summary>
        private List<BoundingBoxObject> tbbs;
        /// <summary>
        /// Three entries per triangle, each a position in the coordinate node's Point list. Loops
        /// read i + 1 and i + 2, so the count is expected to be a multiple of three.
        /// </summary>
        protected MFInt32 index = new MFInt32();
        private MFInt32 internals = new MFInt32();
        /// <summary>
        /// Smooth returns at once when this is false.
        /// </summary>
        private Boolean normalPerVertex = true;
        private Boolean solid = true;
        private Boolean ccw = true;


        public string Id { get => id; set { id = value; } }
        public uint Id2 { get => id2; set { id2 = value; } }
        public X3DCoordinateNode Coord
        {
            // The getter casts to Coordinate, so a non-null coord of another X3DCoordinateNode
            // type throws InvalidCastException here; a null coord passes through as null.
            get { return (Coordinate)coord; }
            set { coord = value; }
        }
        public X3DNormalNode Normal
        {
            get { return normal; }
            set { normal = value; }
        }
        public X3DTextureCoordinateNode TexCoord
        {
            get { return texCoord; }
            set { texCoord = value; }
        }
        public MFInt32 Index
        {
            get { return index; }
            set { index = value; }
        }
        public Matrix4f TransformationMatrix
        {
            get { return transformationMatrix; }
            set { transformationMatrix = value; }
        }
        public MFInt32 Internals
        {
            get { return internals; }
            set { internals = value; }
        }
        public Boolean NormalPerVertex
        {
            get { return normalPerVertex; }
            set { normalPerVertex = value; }
        }
        public Boolean Solid
        {
            get { return solid; }
            set { solid = value; }
        }
        public Boolean Ccw
        {
            get { return ccw; }
            set { ccw = value; }
        }


        /// <summary>
        /// Coloca la caja acotadora del objeto en el valor netao
        /// </summary>
        /// <param name="bb">Caja limtadora con la que se reemplaza la existente</param>
        public void SetBoundingBox(BoundingBoxObject bb)
        {
            this.boundingBox = bb;
        }
        /// <summary>
        /// Obtiene la caja limitadora donde está contenido el objeto y reserva memoria para el objeto BoundingBoxObject
        /// el cual se vá a devolver.
        /// </summary>
        /// <returns>Objeto BoundingBoxObject que contiene los límites de las cajas limitadoras</returns>
        public BoundingBoxObject GetBoundingBox()
        {
            // The box is created from this mesh on the first call and reused afterwards.
            if (boundingBox == null)
                this.boundingBox = new BoundingBoxObject(this);

            return boundingBox;
        }

        /// <summary>
        /// Lista de las cajas limitadoras de los triángulos
        /// </summary>
        public List<BoundingBoxObject> BoundingBoxes { get => tbbs; set => tbbs = value; }

        /// <summary>
        /// Obtiene la caja limitadora de un triángulo
        /// </summary>
        /// <param name="index">Número del triángulo</param>
        /// <returns>Caja acotadora del triángulo</returns>
        public BoundingBoxObject GetBBOfTriangle(int index)
        {
            // The whole list is built on the first call, one box per triangle, so entry n covers
            // index entries 3n to 3n + 2. A triangle number outside the list throws
            // ArgumentOutOfRangeException at the return.
            if (tbbs == null)
            {
                tbbs = new List<BoundingBoxObject>();
                MFVec3f points = ((Coordinate)coord).Point;

                for (int i = 0; i < this.Index.Count; i += 3)
                {
                    tbbs.Add(new BoundingBoxObject(points[Index[i]], points[Index[i + 1]], points[Index[i + 2]]));
                }
            }
            return tbbs[index];
        }
        /// <summary>
        /// Vuelve a calcular la caja acotadora donde está contenido el objeto.
        /// Se emplea cuando ha habido cambios en los vértices de la geometría
        /// </summary>
        public void Rebound()
        {
            // Only the whole-mesh box is rebuilt; the per-triangle list in tbbs is left as it is.
            this.boundingBox = new BoundingBoxObject(this);
        }

        /// <summary>
        /// Escribe el TIR en formato X3D
        /// </summary>
        /// <returns>Cadena con la sintaxis del TIR</returns>
        override public string ToString()
        {
            // Emits the node in X3D classic text form: coord, normal and index through their own
            // ToString methods, then the three flags as TRUE or FALSE.
            StringBuilder x3d = new StringBuilder();
            x3d.Append("IndexedTriangleSet {\n");
            x3d.Append(string.Format("\tcoord {0}\n", Coord.ToString()));
            x3d.Append(string.Format("\tnormal {0}\n", Normal.ToString()));
            x3d.Append(string.Format("\tindex [{0}]\n", index.ToString()));
            x3d.Append(string.Format("\tsolid {0}\n", (solid) ? "TRUE" : "FALSE"));
            x3d.Append(string.Format("\tccw {0}\n", (ccw) ? "TRUE" : "FALSE"));
            x3d.Append(string.Format("\tnormalPerVertex {0}\n", (normalPerVertex) ? "TRUE" : "FALSE"));
            x3d.Append("}\n");
            return x3d.ToString();
        }
        /// <summary>
        /// Simplica el objeto como un orthoedro
        /// </summary>
        public void Simplify()
        {
            // Only coord and index are replaced; normal, tbbs and the cached box keep their
            // previous values. The new points are the eight box corners: 0 to 3 lie at MinY, in
            // the order (MinX,MinZ), (MinX,MaxZ), (MaxX,MaxZ), (MaxX,MinZ), and 4 to 7 repeat that
            // order at MaxY.
            if (index.Count / 3 > triangleLimit)
            {
                BoundingBoxObject bb = GetBoundingBox();
                Coordinate co = new Coordinate();
                co.Point = new MFVec3f();
                co.Point.Add(new Vec3f(bb.MinX, bb.MinY, bb.MinZ));
                co.Point.Add(new Vec3f(bb.MinX, bb.MinY, bb.MaxZ));
                co.Point.Add(new Vec3f(bb.MaxX, bb.MinY, bb.MaxZ));
                co.Point.Add(new Vec3f(bb.MaxX, bb.MinY, bb.MinZ));
                co.Point.Add(new Vec3f(bb.MinX, bb.MaxY, bb.MinZ));
                co.Point.Add(new Vec3f(bb.MinX, bb.MaxY, bb.MaxZ));
                co.Point.Add(new Vec3f(bb.MaxX, bb.MaxY, bb.MaxZ));
                co.Point.Add(new Vec3f(bb.MaxX, bb.MaxY, bb.MinZ));
                this.coord = co;
                // Twelve triangles, two per box face: (3,2,1) and (3,1,0) cover MinY, (7,2,3) and
                // (7,6,2) cover MaxX, (4,6,7) and (4,5,6) cover MaxY, (0,5,4) and (0,1,5) cover
                // MinX, (2,5,1) and (2,6,5) cover MaxZ, and (7,0,4) and (7,3,0) cover MinZ.
                index = new MFInt32();
                index.Add(3);
                index.Add(2);
                index.Add(1);
                index.Add(3);
                index.Add(1);
                index.Add(0);
                index.Add(7);
                index.Add(2);
                index.Add(3);
                index.Add(7);
                index.Add(6);
                index.Add(2);
                index.Add(4);
                index.Add(6);
                index.Add(7);
                index.Add(4);
                index.Add(5);
                index.Add(6);
                index.Add(0);
                index.Add(5);
                index.Add(4);
                index.Add(0);
                index.Add(1);
                index.Add(5);
                index.Add(2);
                index.Add(5);
                index.Add(1);
                index.Add(2);
                index.Add(6);
                index.Add(5);
                index.Add(7);
                index.Add(0);
                index.Add(4);
                index.Add(7);
                index.Add(3);
                index.Add(0);
            }
        }

        /// <summary>
        /// Envía a una lista los triángulos que conforman una geometría IndexedTriangleSet
        /// </summary>
        public string PrintTriangles(int index, float level)
        {
            StringBuilder b = new StringBuilder();
            b.AppendLine(this.Id);
            
            MFVec3f points = ((Coordinate)Coord).Point;

            for (int i = 0; i < Index.Count; i += 3)
            {
                Vec3f x, y, z;
                x = points[Index[i]];
                y = points[Index[i + 1]];
                z = points[Index[i + 2]];
                if (float.IsNaN(level) || (x[index] > level && y[index] > level && z[index] > level))
                {
                    // The block header carries the triangle number i / 3. The fourth field on each
                    // vertex line is that vertex's position in Index, not its point number, and
                    // the first vertex is repeated without that field to close the loop.
                    b.AppendLine("<***>" + i / 3);
                    
                    b.AppendLine(x.X + ";" + x.Y + ";" + x.Z + ";" + i);
                    int a = i + 1;
                    b.AppendLine(y.X + ";" + y.Y + ";" + y.Z + ";" + a);
                    a++;
                    b.AppendLine(z.X + ";" + z.Y + ";" + z.Z + ";" + a);
                    b.AppendLine(x.X + ";" + x.Y + ";" + x.Z);
                }
            }
            return b.ToString();
            
        }

        /// <summary>
        /// Same block format as PrintTriangles with level NaN, so every triangle is written, but
        /// without the leading Id line.
        /// </summary>
        public string PrintToString()
        {
            StringBuilder b = new StringBuilder();
            
            MFVec3f points = ((Coordinate)Coord).Point;

            for (int i = 0; i < Index.Count; i += 3)
            {
                Vec3f x, y, z;
                x = points[Index[i]];
                y = points[Index[i + 1]];
                z = points[Index[i + 2]];
                
                b.AppendLine("<***>" + i / 3);

                b.AppendLine(x.X + ";" + x.Y + ";" + x.Z + ";" + i);
                int a = i + 1;
                b.AppendLine(y.X + ";" + y.Y + ";" + y.Z + ";" + a);
                a++;
                b.AppendLine(z.X + ";" + z.Y + ";" + z.Z + ";" + a);
                b.AppendLine(x.X + ";" + x.Y + ";" + x.Z);
                
            }
            return b.ToString();

        }
        /// <summary>
        /// Writes one block per group, headed by the matching entry of triangle_numbers, so that
        /// list needs at least as many entries as triangles. Here the fourth field is the point
        /// number, and the closing repeat of the first point ends with a semicolon.
        /// </summary>
        private string PrintTriangles(List<Vec3f> points, int[] indexes, List<int> triangle_numbers, List<List<int>> triangles)
        {
            StringBuilder x3d = new StringBuilder();
            for (int n = 0; n < triangles.Count; n++)
            {
                x3d.AppendLine("<***>" + triangle_numbers[n]);
                for (int i = 0; i < triangles[n].Count; i++)
                {
                    Vec3f p = points[triangles[n][i]];


                    x3d.AppendLine(p.X + ";" + p.Y + ";" + p.Z + ";" + triangles[n][i]);

                }
                Vec3f fp = points[triangles[n][0]];
                x3d.AppendLine(fp.X + ";" + fp.Y + ";" + fp.Z + ";");
            }
            return x3d.ToString();
        }

        /// <summary>
        /// Takes every third entry of indexes, starting at 0, so a flat triangle list yields the
        /// first vertex of each triangle. An empty list throws at indexes[0].
        /// </summary>
        private string PrintPerimeter(List<Vec3f> points, List<int> indexes, string id)
        {
            StringBuilder x3d = new StringBuilder();

            x3d.AppendLine("<***>" + id);
            for (int i = 0; i < indexes.Count; i += 3)
            {
                Vec3f p = points[indexes[i]];
                x3d.AppendLine(p.X + ";" + p.Y + ";" + p.Z + ";" + indexes[i]);
            }
            Vec3f fp = points[indexes[0]];
            x3d.AppendLine(fp.X + ";" + fp.Y + ";" + fp.Z + ";");

            return x3d.ToString();
        }
        /// <summary>
        /// Writes each entry of perimeter in order and closes with the first point without a number
        /// field; an empty perimeter throws ArgumentOutOfRangeException at the closing line.
        /// </summary>
        private string PrintPerimeter(List<int> perimeter, List<Vec3f> points, int number)
        {
            StringBuilder x3d = new StringBuilder();
            x3d.AppendLine("<***>" + number);

            for (int i = 0; i < perimeter.Count; i++)
            {
                x3d.AppendLine(points[perimeter[i]].X + ";" + points[perimeter[i]].Y + ";" + points[perimeter[i]].Z + ";" + perimeter[i]);
            }

            x3d.AppendLine(points[perimeter[0]].X + ";" + points[perimeter[0]].Y + ";" + points[perimeter[0]].Z);

            return x3d.ToString();
        }


        /// <summary>
        /// Quita los puntos que no se utilizan
        /// </summary>
        public void Optimize()
        {
            // Nothing happens unless both coord and normal are set. The normal vectors are read at
            // the same positions as the points, so both lists are expected to have the same
            // length.
            if (this.coord == null || this.normal == null)
                return;

            // An index entry outside the point list throws IndexOutOfRangeException here.
            bool[] used = new bool[((Coordinate)coord).Point.Count];
            foreach (int i in this.index)
                used[i] = true;

            MFVec3f points = new MFVec3f();
            MFVec3f normals = new MFVec3f();

            int t_i = 0;
            for (int i = 0; i < used.Length; i++)
            {
                if (used[i])
                {
                    points.Add(((Coordinate)coord).Point[i]);
                    normals.Add(((Normal)this.normal).Vector[i]);
                    // t_i holds how many points have been kept so far, which is the new position
                    // the next kept point will take.
                    t_i = points.Count;
                }
                else
                {
                    // For each dropped point, every index entry above t_i is moved down by one.
                    // For example, with four points and index 0,0,0,3,3,3, the flags are T,F,F,T;
                    // point 1 turns the 3s into 2 and point 2 turns them into 1, matching the kept
                    // list p0,p3.
                    for (int j = 0; j < index.Count; j++)
                    {
                        if (index[j] > t_i)
                            index[j]--;
                    }
                }
            }
            ((Coordinate)coord).Point.Clear();
            ((Coordinate)coord).Point.AddRange(points);
            ((Normal)this.normal).Vector.Clear();
            ((Normal)this.normal).Vector.AddRange(normals);
        }

        /// <summary>
        /// Obtiene los indices optimizados
        /// </summary>
        /// <param name="delta">Diferencia mínima existente para considerar que dos vértices están en la misma posición</param>
        /// <param name="indexes">Indices optimizados</param>
        /// <param name="normals">Matriz de normales a los triángulos</param>
        /// <param name="ds">Ds de los triángulos</param>
        /// <param name="points">Indices a los vértices</param>
        protected void GetOptimizedIndexes(float delta, ref int[] indexes, ref Vec3f[] normals, ref float[] ds, ref int[] points)
        {
            // Allocates indexes, normals and ds here. The caller must pass points already sized to
            // at least the point count, because it is only written into.
            indexes = new int[this.Index.Count];
            normals = new Vec3f[indexes.Length / 3];
            ds = new float[indexes.Length / 3];
            MFVec3f p = ((Coordinate)coord).Point;
            for (int i = 0; i < p.Count; i++)
                points[i] = -1;

            // Each point not yet mapped becomes its own representative and claims every later
            // point that SameCoordinates finds within delta. For example, four points where only
            // p3 matches p0 give the map 0,1,2,0.
            for (int i = 0; i < p.Count; i++)
            {
                if (points[i] == -1)
                {
                    points[i] = i;
                    Vec3f a = p[i];
                    for (int j = i + 1; j < p.Count; j++)
                    {
                        if (a.SameCoordinates(p[j], delta))
                            points[j] = i;
                    }
                }
            }
            // Rewrites each triangle with representative numbers, so triangles that meet at welded
            // corners share the same index values.
            for (int i = 0; i < Index.Count; i++)
                indexes[i] = points[Index[i]];

            MFVec3f normalVectors = ((Normal)normal).Vector;
            for (int i = 0; i < Index.Count; i += 3)
            {
                Vec3f n1 = normalVectors[Index[i]];
                Vec3f n2 = normalVectors[Index[i + 1]];
                Vec3f n3 = normalVectors[Index[i + 2]];
                Vec3f point1 = p[Index[i]];
                // Keeps the first vertex normal when all three agree within delta; otherwise a
                // face normal is built from the edge cross product. If that normal points against
                // n1, it is rebuilt from (p1-p2)x(p3-p2), which equals the negated first product,
                // so it ends up on n1's side.
                if (!n1.SameCoordinates(n2, delta) ||
                    !n1.SameCoordinates(n3, delta))
                {
                    Vec3f point2 = p[Index[i + 1]];
                    Vec3f point3 = p[Index[i + 2]];

                    Vec3f n = Vec3f.Cross(point2 - point1, point3 - point1);
                    n.Normalize();
                    if ((n1 * n) < 0)
                    {
                        n = Vec3f.Cross(point1 - point2, point3 - point2);
                        n.Normalize();
                    }
                    n1 = n;
                }
                // ds is the plane offset d in n.x + d = 0, taken as -n.p averaged over the three
                // vertices. For example, with n = (0,0,1) and vertex z values 2, 2 and 2.3, ds =
                // -(2 + 2 + 2.3) / 3 = -2.1.
                normals[i / 3] = n1;
                ds[i / 3] = -n1.X * point1.X - n1.Y * point1.Y - n1.Z * point1.Z;

                point1 = p[Index[i + 1]];
                ds[i / 3] += (-n1.X * point1.X - n1.Y * point1.Y - n1.Z * point1.Z);
                point1 = p[Index[i + 2]];
                ds[i / 3] += (-n1.X * point1.X - n1.Y * point1.Y - n1.Z * point1.Z);
                ds[i / 3] = ds[i / 3] / 3;
            }
        }
        /// <summary>
        /// Any exception leads to a null return, and an empty index list returns a face set with no
        /// indices. This set's normal node is assigned before Smooth rewrites its vectors, so the
        /// returned set refers to the smoothed normal node.
        /// </summary>
        public IndexedFaceSet GetFacedSet()
        {

            try
            {

            
                IndexedFaceSet faceSet = new IndexedFaceSet();
                faceSet.Coord = coord;
                faceSet.Normal = normal;
                faceSet.TransformationMatrix = transformationMatrix;

                if (index.Count == 0)
                {
                    return faceSet;
                }
                // Tolerance for this run, e.g. a box of 100 x 5 x 20 gives min(0.01, 5 / 50000) =
                // 0.0001. Only the first GetBoundingBox call builds the box.
                IndexedTriangleSetBase.lengthDelta = Math.Min(0.01f, Math.Min(Math.Min(GetBoundingBox().XDim, GetBoundingBox().YDim), GetBoundingBox().ZDim) / 50000);

                int[] indexes = null;
                Vec3f[] normals = null;
                float[] ds = null;
                List<Vec3f> points = ((Coordinate)coord).Point;

                // Sized to the point count, as GetOptimizedIndexes needs, and filled by it with
                // each point's representative.
                int[] points_indexes = new int[points.Count];
                GetOptimizedIndexes(lengthDelta, ref indexes, ref normals, ref ds, ref points_indexes);

                // Degenerate triangles get ds = NaN, which keeps them out of every group both as a
                // seed and as a member.
                for (int n = 0; n < normals.Length; n++)
                {
                    if (CollinearTriangle(points[indexes[n * 3]], points[indexes[n * 3 + 1]], points[indexes[n * 3 + 2]], lengthDelta))
                    {
                        ds[n] = float.NaN;
                    }
                }
                // Greedy grouping in list order: each triangle not yet flagged seeds a group, and
                // each later triangle that matches the seed joins it and is flagged. Later
                // triangles are compared with the seed only, never with other members. Each
                // group's outline is appended to the face set's index.
                for (int n = 0; n < normals.Length; n++)
                {
                    if (!float.IsNaN(ds[n]))
                    {
                        List<List<int>> group = new List<List<int>>();
                        List<int> triangle = new List<int>();
                        triangle.Add(indexes[n * 3]);
                        triangle.Add(indexes[n * 3 + 1]);
                        triangle.Add(indexes[n * 3 + 2]);
                        group.Add(triangle);
                        for (int i = n + 1; i < normals.Length; i++)
                        {
                            // A candidate joins when its ds is not NaN, CosAngle with the seed
                            // normal is above 0.8, and all three of its vertices lie within 15
                            // times lengthDelta of the seed plane.
                            if (!Single.IsNaN(ds[i]) &&
                                normals[n].CosAngle(normals[i]) > 0.8 &&
                                SamePlane(normals[n],
                                            points[indexes[n * 3]], points[indexes[n * 3 + 1]], points[indexes[n * 3 + 2]],
                                            points[indexes[i * 3]], points[indexes[i * 3 + 1]], points[indexes[i * 3 + 2]], lengthDelta * 15)
                                )
                            {
                                triangle = new List<int>();
                                triangle.Add(indexes[i * 3]);
                                triangle.Add(indexes[i * 3 + 1]);
                                triangle.Add(indexes[i * 3 + 2]);
                                group.Add(triangle);
                                ds[i] = float.NaN;
                            }
                        }
                        faceSet.Index.AddRange(GetIndexes(indexes, group, points));
                        ds[n] = float.NaN;
                    }
                }

                // Receives the point-to-representative map, so normals of welded copies of one
                // point are averaged together.
                Smooth(points_indexes);


                return faceSet;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Works in three phases: vertices lying on another triangle's edge are inserted into that
        /// triangle's list, then directed edges are counted, and then the edges used by only one
        /// triangle are chained into -1-terminated loops. The group's lists are changed in place.
        /// </summary>
        private List<int> GetIndexes(int[] indexes, List<List<int>> triangles, List<Vec3f> points)
        {
            // For each ordered pair whose boxes overlap within lengthDelta, Enrich runs in both
            // directions. t and c are the list objects held in triangles, so insertions persist in
            // the group.
            for (int i = 0; i < triangles.Count; i++)
            {
                List<int> t = triangles[i];
                BoundingBoxObject bb = new BoundingBoxObject(points[t[0]], points[t[1]], points[t[2]]);
                for (int j = 0; j < triangles.Count; j++)
                {
                    if (i != j)
                    {
                        List<int> c = triangles[j];

                        if (bb.Overlaps(points[c[0]], points[c[1]], points[c[2]], lengthDelta))
                        {
                            Enrich(ref t, c, ref points);
                            Enrich(ref c, t, ref points);
                        }
                    }
                }
            }

            //GetFreeEdges...
            Dictionary<KeyValuePair<int, int>, int> edges = new Dictionary<KeyValuePair<int, int>, int>();
            for (int i = 0; i < triangles.Count; i++)
            {
                List<int> t = triangles[i];
                int a = t[t.Count - 1];
                for (int j = 0; j < t.Count; j++)
                {
                    int b = t[j];
                    KeyValuePair<int, int> e = new KeyValuePair<int, int>(b, a);
                    if (edges.ContainsKey(e))
                    {
                        edges[e]++;
                    }
                    else
                    {
                        e = new KeyValuePair<int, int>(a, b);
                        edges[e] = 0;
                    }
                    a = b;
                }
            }

            List<int> result = new List<int>();
            bool finish = true;
            int lastP = -1;

            // Keys are copied into an array, so the scan can read them while counts are changed to
            // -1 through the dictionary.
            KeyValuePair<int, int>[] ts = new KeyValuePair<int, int>[edges.Keys.Count];
            edges.Keys.CopyTo(ts, 0);
            // Each free edge, with count 0, is used once and marked -1. A free edge is taken
            // either to start a chain or because it begins where the chain stopped, and its start
            // is appended. In the example above, starting from (2,0), the chain adds 2, 0, 1 and
            // 3.
            while (finish)
            {
                finish = false;
                for (int i = 0; i < ts.Length; i++)
                {
                    KeyValuePair<int, int> p = ts[i];
                    if (edges[p] == 0)
                    {
                        if (lastP == -1 || p.Key == lastP)
                        {
                            edges[p] = -1;
                            result.Add(p.Key);
                            lastP = p.Value;
                            finish = true;
                        }
                    }
                }
                // A pass that extends nothing ends the current loop: lastP is reset before the
                // Add, so the value appended is -1, the face separator, giving 2,0,1,3,-1 in the
                // example. The next pass starts a new loop, and the walk stops once a fresh pass
                // finds no free edge left.
                if (!finish && lastP != -1)
                {
                    finish = true;
                    lastP = -1;
                    result.Add(lastP);
                }
            }
            return result;
        }

        /// <summary>
        /// Walks the edges a to b of face, beginning with last-to-first. Each triangle vertex not
        /// already in face, not coincident with a or b, and within lengthDelta of the segment is
        /// inserted before b. For example, a vertex 5 on edge 2 to 0 of [0,1,2] gives [5,0,1,2].
        /// </summary>
        private void Enrich(ref List<int> face, List<int> triangle, ref List<Vec3f> points)
        {
            //for each edge ab on face
            Vec3f a = points[face[face.Count - 1]];
            for (int x = 0; x < face.Count; x++)
            {
                Vec3f b = points[face[x]];
                //for each vertex on triangle
                for (int i = 0; i < triangle.Count; i++)
                {
                    Vec3f p = points[triangle[i]];
                    if (!face.Contains(triangle[i]) &&
                        !p.SameCoordinates(a, lengthDelta) && 
                        !p.SameCoordinates(b, lengthDelta) &&
                        p.DistanceToSegment(a, b) <= lengthDelta)
                    {
                        face.Insert(x, triangle[i]);
                        // The inserted vertex becomes the new segment end, so later candidates are
                        // tested against the shorter piece from a to the inserted vertex. The
                        // outer loop then reaches the shifted old b, which tests the remaining
                        // piece.
                        b = p;
                    }
                }
                a = b;
            }
        }
        /// <summary>
        /// Revisa si dos triángulos están en el mismo plano
        /// </summary>
        /// <param name="N">Vector normal a un plano</param>
        /// <param name="a0">Punto perteneciente al plano 1</param>
        /// <param name="a1">Punto perteneciente al plano 1</param>
        /// <param name="a2">Punto perteneciente al plano 1</param>
        /// <param name="b0">Punto perteneciente al plano 2</param>
        /// <param name="b1">Punto perteneciente al plano 2</param>
        /// <param name="b2">Punto perteneciente al plano 2</param>
        /// <param name="delta">Distancia mínima para lo que se considerá que es coincidente</param>
        /// <returns>Cierto cuando ambos triángulos están superpuestos</returns>
        private Boolean SamePlane(Vec3f N, Vec3f a0, Vec3f a1, Vec3f a2, Vec3f b0, Vec3f b1, Vec3f b2, float delta)
        {
            if (Math.Abs(Distance(N, a0, b0)) > delta)
                return false;
            if (Math.Abs(Distance(N, a0, b1)) > delta)
                return false;
            if (Math.Abs(Distance(N, a0, b2)) > delta)
                return false;
            return true;
        }
        /// <summary>
        /// The dot product of (p - pn) with N, which is the signed distance only when N has unit
        /// length; otherwise it is scaled by N's length.
        /// </summary>
        private float Distance(Vec3f N, Vec3f pn, Vec3f p)
        {
            Vec3f n = p - pn;
            return n * N;
        }
        /// <summary>
        /// Flags the triangle when any vertex lies within delta of the line through the other two.
        /// For example, p0 = (0,0,0), p1 = (1,0,0), p2 = (0.5,0.001,0) and delta 0.01: p2 projects
        /// to (0.5,0,0), which is 0.001 away, so the triangle counts as collinear.
        /// </summary>
        private Boolean CollinearTriangle(Vec3f p0, Vec3f p1, Vec3f p2, float delta)
        {
            if (p0.Distance(ProjectPoint(p0, p1, p2)) < delta)
                return true;
            if (p1.Distance(ProjectPoint(p1, p2, p0)) < delta)
                return true;
            if (p2.Distance(ProjectPoint(p2, p0, p1)) < delta)
                return true;
            return false;
        }

        /// <summary>
        /// proyecta un punto en un segmento
        /// </summary>
        /// <param name="point">Punto a proyectar</param>
        /// <param name="s1">Punto1 segmento</param>
        /// <param name="s2">Punto2 segmento</param>
        /// <returns>La proyeccion del punto en el segmento</returns>
        private Vec3f ProjectPoint(Vec3f point, Vec3f s1, Vec3f s2)
        {
            Vec3f v = s2 - s1;
            v.Normalize();
            return s1 + v * ((point - s1) * v);
        }

        /// <summary>
        /// smooths the normals off all the faces, averaging them and 
        /// giving the correct orientation to those that are different of the the face average
        /// </summary>
        /// <param name="points_indexes">Set an array with the indexes to vertices</param>
        private void Smooth(int []points_indexes)
        {
            
            if (!NormalPerVertex)
                return;
            List<Vec3f> normals = ((Normal)normal).Vector;
            
            
            // Collect indexes by vertex number
            Dictionary<int ,List<int>> global_indexes = new Dictionary<int, List<int>>();
            for (int i = 0; i < points_indexes.Length; i++)
            {
                if(!global_indexes.ContainsKey(points_indexes[i]))
                    global_indexes[points_indexes[i]] = new List<int>();
                global_indexes[points_indexes[i]].Add(i);
            }

            // Set vertex normals averaging normals orientated about same direction.
            float delta = 0.8F;

            Vec3f[] v_normals = new Vec3f[normals.Count];
            foreach (KeyValuePair<int, List<int>> entry in global_indexes)
            {
                // The loop stops before the last entry, so that entry never seeds a cluster,
                // although it can join one. Members used are marked -1 in the dictionary's own
                // list.
                for (int i = 0; i < entry.Value.Count-1; i++)
                {
                    if (entry.Value[i] != -1)
                    {
                        List<int> close_normals = new List<int>();
                        close_normals.Add(entry.Value[i]);

                        Vec3f A_vector = normals[entry.Value[i]];
                        entry.Value[i] = -1;

                        for (int j = i+1; j < entry.Value.Count; j++)
                        {
                            // Candidates are compared with the running sum A_vector, so each
                            // accepted normal shifts the direction that later ones must match. For
                            // example, a group holding normals (0,0,1), (0,0.1,1) and (1,0,0)
                            // merges the first two, while (1,0,0) keeps its own value.
                            if (entry.Value[j] != -1 && 
                                A_vector.CosAngle(normals[entry.Value[j]]) > delta)
                            {
                                close_normals.Add(entry.Value[j]);
                                A_vector += normals[entry.Value[j]];
                                entry.Value[j] = -1;
                            }
                        }

                        // A cluster of one is left out, so that point keeps its original normal
                        // because its v_normals slot stays null.
                        if (close_normals.Count != 1)
                        {
                            A_vector.X = A_vector.X / close_normals.Count;
                            A_vector.Y = A_vector.Y / close_normals.Count;
                            A_vector.Z = A_vector.Z / close_normals.Count;
                            A_vector.Normalize();
                            for (int l = 0; l < close_normals.Count; l++)
                            {
                                v_normals[close_normals[l]] = A_vector;
                            }
                        }

                    }
                }
            }
            // Only slots filled by a cluster are written back into the normal node's list, in
            // place.
            for (int l = 0; l < v_normals.Length; l++)
            {
                if (v_normals[l] != null)
                    normals[l] = v_normals[l];
            }
        }

        /// <summary>
        /// Propagates an orientation flag between triangles that share two welded vertices, then
        /// rewrites index with flipped triangles reversed and gives each triangle a flat normal.
        /// points_indexes is consumed: slots are set to -1 to mark triangles already used as a
        /// source.
        /// </summary>
        private void OrderTriangles(int[] points_indexes)
        {
            // Get vertices order about 2 triangle in the same plane with 4 common vertices.
            int[] added = new int[index.Count / 3];    //1:added normal; -1:inverted normal; 0:unadded
            added[0] = 1;
            int counter = 1;   //index.Count/3 - 1 rest of triangles
            int begin_loop = 0;

            while (counter < added.Length)
            {
                Boolean goon = false;
                for (int i = begin_loop; i < Index.Count; i += 3)
                {
                    if (added[i / 3] != 0)
                    {
                        // The mark sits on the slot of the triangle's first vertex, so it is
                        // shared by every triangle whose first index is that same point.
                        if (points_indexes[Index[i]] != -1)
                        {
                            goon = true;
                            for (int j = i + 3; j < Index.Count; j += 3)
                            {
                                int a = -1;  //1a coincidència amb triangle a
                                int b = -1;  //2a coincidència amb triangle a
                                int c = -1;  //1a coincidència amb triangle c
                                int d = -1;  //2a coincidència amb triangle c
                                for (int k = 0; k < 3; k++)
                                {
                                    for (int l = 0; l < 3; l++)
                                    {
                                        if (points_indexes[Index[i + k]] ==
                                            points_indexes[Index[j + l]])
                                        {
                                            if (a == -1)
                                            {
                                                a = k;
                                                c = l;
                                            }
                                            else
                                            {
                                                b = k;
                                                d = l;
                                            }
                                        }
                                    }
                                }
                                // With two shared vertices, each triangle's shared edge is read in
                                // winding order: positions 0 and 2 mean the edge runs from 2 to 0,
                                // otherwise from the lower position. If both edges start at the
                                // same point they run the same way, so the second triangle gets
                                // the opposite flag. For example, [0,1,2] and [1,0,3] start at 0
                                // and 1, so they keep the same flag.
                                if (a != -1 && b != -1)
                                {
                                    //index is going according clock
                                    if (points_indexes[Index[i + (a == 0 && b == 2 ? b : a)]] ==
                                        points_indexes[Index[j + (Math.Abs(c - d) > 1 ? Math.Max(c, d) : Math.Min(c, d))]])
                                    {
                                        added[j / 3] = -added[i / 3];
                                    }
                                    else
                                    {
                                        added[j / 3] = added[i / 3];
                                    }
                                    counter++;
                                }
                            }
                            points_indexes[Index[i]] = -1;
                        }
                    }
                }
                // When a pass reaches no new triangle, the next triangle still at 0 with an
                // unmarked first slot is seeded with 1, and scanning resumes from it.
                if (!goon)
                {
                    for (int m = begin_loop; m < Index.Count; m += 3)
                    {
                        if (added[m / 3] == 0)
                        {
                            if (points_indexes[Index[m]] != -1)
                            {
                                added[m / 3] = 1;
                                counter++;
                                begin_loop = m;
                                break;
                            }
                        }
                    }
                }
            }

            List<Vec3f> points = ((Coordinate)coord).Point;
            List<int> list = new List<int>();
            int p_index = -1;
            int q_index = -1;
            int r_index = -1;
            for (int i = 0; i < added.Length; i++)
            {


                // Triangles flagged -1 are emitted reversed. The normal (q-p)x(r-q) has the same
                // direction as (q-p)x(r-p), and it is written to all three vertices, so a shared
                // vertex keeps the normal of the last triangle written.
                if (added[i] == -1)
                {
                    p_index = index[i * 3 + 2];
                    q_index = index[i * 3 + 1];
                    r_index = index[i * 3];
                }
                else
                {
                    p_index = index[i * 3];
                    q_index = index[i * 3 + 1];
                    r_index = index[i * 3 + 2];
                }

                list.Add(p_index);
                list.Add(q_index);
                list.Add(r_index);
                Vec3f n = points[q_index] - points[p_index];
                n = n.Cross(points[r_index] - points[q_index]).Normalize();
                ((Normal)normal).Vector[p_index] = n;
                ((Normal)normal).Vector[q_index] = n;
                ((Normal)normal).Vector[r_index] = n;
            }


            // Add triangles in next vertices order.
            index.Clear();
            index.AddRange(list);
        }




        /// <summary>
        /// True when coord or index is null or either list is empty; only the cast to Coordinate
        /// can throw.
        /// </summary>
        public Boolean IsEmpty()
        {
            if (this.coord == null)
                return true;
            if (this.index == null)
                return true;
            if (((Coordinate)this.coord).Point.Count == 0)
                return true;
            if (this.index.Count == 0)
                return true;
            return false;
        }
        /// <summary>
        /// Projecta un plano en un objeto IndexedFaceSet
        /// </summary>
        /// <param name="planePoint">Punto del plano</param>
        /// <param name="planeNormal">Dirección de la normal del plano</param>
        /// <returns>IndexedFaceSet</returns>
        public IndexedFaceSet GetProjectionIFS(Vec3f planePoint, Vec3f planeNormal)
        {
            // Each section polygon becomes one face of new, unshared points, each with planeNormal
            // as its normal and with -1 after each face. For example, polygons of 3 and 4 points
            // give the index list 0,1,2,-1,3,4,5,6,-1. An empty cut returns null.
            List<Polygonf> polygons = Cut(planePoint, planeNormal, false);
            if (polygons.Count == 0)
                return null;
            IndexedFaceSet ifs = new IndexedFaceSet();
            Coordinate point = new Coordinate();
            Normal vector = new Normal();
            MFInt32 index = new MFInt32();
            for (int i = 0; i < polygons.Count; i++)
            {
                for (int j = 0; j < polygons[i].Points.Count; j++)
                {
                    point.Point.Add(polygons[i].Points[j]);
                    vector.Vector.Add(planeNormal);
                    index.Add(vector.Vector.Count - 1);
                }
                index.Add(-1);
            }
            ifs.Coord = point;
            ifs.Normal = vector;
            ifs.Index = index;
            ifs.TransformationMatrix = transformationMatrix;
            return ifs;
        }
        /// <summary>
        /// Corta la geometría con un plano y obtiene los polígonos de la sección
        /// </summary>
        /// <param name="planePoint">Punto del plano</param>
        /// <param name="planeNormal">Dirección de la normal del plano</param>
        /// <param name="organized">Cierto cuando se quiere organizar los poligonos en el orden padre-hijos</param>
        /// <returns>Polígonos de la sección</returns>
        public List<Polygonf> Cut(Vec3f planePoint, Vec3f planeNormal, bool organized)
        {
            // This resets the shared tolerance. The GetBoundingBox call also guarantees that the
            // boundingBox field read below is set.
            lengthDelta = Math.Min(0.005F, Math.Min(Math.Min(GetBoundingBox().XDim, GetBoundingBox().YDim), GetBoundingBox().ZDim) / 2500);

            //Si la caja que acota no cruza el plano, se devuelve el conjunto vacio
            if (!boundingBox.CrossedByPlane(planePoint, planeNormal, lengthDelta))
                return new List<Polygonf>();

            List<Vec3f> section_points = new List<Vec3f>();
            List<int> indexes = new List<int>();

            Coordinate points = (Coordinate)this.Coord;
            
            // A result of 2 means the plane crosses the triangle in a segment p0 to p1; any other
            // result is ignored. Ends are merged through GetPointListIndex, so segments of
            // neighbouring triangles share point numbers, and indexes holds them as consecutive
            // pairs.
            for (int i = 0; i < this.index.Count; i += 3)
            {
                Vec3f v1 = points.Point[index[i]];
                Vec3f v2 = points.Point[index[i + 1]];
                Vec3f v3 = points.Point[index[i + 2]];
                Vec3f p0 = null;
                Vec3f p1 = null;
                if (CommonMathRoutines.TriangleIntersectByPlane(v1, v2, v3, planePoint, planeNormal, lengthDelta, ref p0, ref p1) == 2)
                {
                    indexes.Add(GetPointListIndex(ref section_points, p0, lengthDelta));
                    indexes.Add(GetPointListIndex(ref section_points, p1, lengthDelta));
                }
            }

            return WalkSegments(indexes, section_points, planeNormal, organized);
        }

        /// <summary>
        /// Consumes the segment list: each used pair is overwritten with -1. g and h are the two
        /// axes GetProjections picks for planeNormal, and all turning tests are done in that 2D
        /// projection.
        /// </summary>
        private List<Polygonf> WalkSegments(List<int> segments, List<Vec3f> sectionPoints, Vec3f planeNormal, bool organized)
        {
            //Creates an association with a surface segment's end point and its link. Thanks to this 
            //structure, given a point, it will be able to be known the number of all the segments that are on it.
            Dictionary<int, List<int>> segmentTree = new Dictionary<int, List<int>>();
            for (int i = 0; i < segments.Count; i += 2)
            {
                PutSegmentToDict(ref segmentTree, segments[i], i);
                PutSegmentToDict(ref segmentTree, segments[i + 1], i);
            }
            //
            //Join all the segments that compose the section in a cut figure.
            List<Polygonf> polygons = new List<Polygonf>();
            int cnt = 0;
            int last = -1;
            List<int> section = new List<int>(); //Current polygon.

            int g = 0;//Project plane [x,y,z]->[[g,h],[g,h],[g,h],...] 
            int h = 1;
            CommonMathRoutines.GetProjections(planeNormal, ref g, ref h);
            // cnt counts used segments, so the walk runs until every pair has been taken once.
            while (cnt < segments.Count / 2)
            {
                if (last == -1)
                {
                    //If (we don't have a segment yet)
                    //Continue with the first segment that hasn't been seen yet.

                    for (int i = 0; i < segments.Count; i += 2)
                    {
                        // Starts a new polygon from the first unused segment, taking both of its
                        // ends.
                        if (segments[i] != -1)
                        {
                            section.Add(segments[i]);
                            last = segments[i + 1];
                            section.Add(last);
                            segments[i] = -1;
                            segments[i + 1] = -1;
                            cnt++;
                            break;
                        }
                    }
                }
                else
                {
                    //Find the next point.
                    float z1 = sectionPoints[section[section.Count - 2]][g] - sectionPoints[last][g];
                    float z2 = sectionPoints[section[section.Count - 2]][h] - sectionPoints[last][h];

                    float maxangle = Single.NegativeInfinity;
                    List<int> list = segmentTree[last];
                    int next = -1;
                    int seg = -1;
                    for (int j = 0; j < list.Count; j++)
                    {
                        if (segments[list[j]] != -1)
                        {
                            int val = segments[list[j]];
                            if (val == last)
                                val = segments[list[j] + 1];
                            float angle = CommonMathRoutines.AngleCriteria(z1, z2, sectionPoints[val][g] - sectionPoints[last][g],
                                sectionPoints[val][h] - sectionPoints[last][h]);
                            if (maxangle < angle)
                            {
                                maxangle = angle;
                                next = val;
                                seg = list[j];
                            }
                        }
                    }
                    // A dead end with no unused segment closes the current polygon and restarts
                    // from the next free segment.
                    if (next == -1)
                    {
                        polygons.Add(new Polygonf(section, sectionPoints));
                        section.Clear();
                        last = -1;
                    }
                    else
                    {
                        // Reaching a point already in the polygon closes the loop. The start is
                        // dropped if the closing point lies within lengthDelta of the segment from
                        // last to section[1], and last is dropped if it lies on the segment from
                        // next to the point before it. The polygon is emitted once a pass finds no
                        // unused segment at the current point.
                        if (section.Contains(next))
                        {
                            if (section.Count > 2 && sectionPoints[next].DistanceToSegment(sectionPoints[last], sectionPoints[section[1]]) <= lengthDelta)
                                section.RemoveAt(0);
                            if (section.Count > 2 && sectionPoints[last].DistanceToSegment(sectionPoints[next], sectionPoints[section[section.Count - 2]]) <= lengthDelta)
                                section.RemoveAt(section.Count - 1);
                        }
                        else
                        {
                            // When last lies within lengthDelta of the segment from next to the
                            // point before it, last is collinear and is replaced by next. For
                            // example, projected points A = (0,0), B = (1,0) and next C = (2,0)
                            // turn [A,B] into [A,C].
                            if (section.Count > 1 && sectionPoints[last].DistanceToSegment(sectionPoints[next], sectionPoints[section[section.Count - 2]]) <= lengthDelta)
                                section[section.Count - 1] = next;
                            else
                                section.Add(next);
                        }    
                        last = next;
                        // seg is the even offset of the segment taken, so both of its ends are
                        // marked used.
                        segments[seg] = -1;
                        segments[seg + 1] = -1;
                        cnt++;
                    }
                }
            }
            // A polygon still open after the last segment is taken is kept as well.
            if (section.Count > 0)
            {
                polygons.Add(new Polygonf(section, sectionPoints));
            }
            for(int p = 0; p < polygons.Count; p++)
            polygons[p].Normal = planeNormal;
            if (organized)
                return OrganizePolygons(polygons, g, h);
            return polygons;

        }

        /// <summary>
        /// parents[i] becomes the first other polygon, in list order, whose bounds overlap within
        /// lengthDelta and which contains every point of polygon i. That need not be the nearest
        /// container. The polygons are then flattened into a depth-first list.
        /// </summary>
        private List<Polygonf> OrganizePolygons(
            List<Polygonf> polygons,
            int xAxis, int yAxis)
        {
            List<Polygonf> list = new List<Polygonf>();

            int[] parents = new int[polygons.Count];
            for (int i = 0; i < parents.Length; i++)
                parents[i] = -1;
            for (int i = 0; i < polygons.Count; i++)
            {
                Polygonf p0 = polygons[i];
                for (int j = 0; j < polygons.Count; j++)
                {
                    if (i != j)
                    {

                        Polygonf p1 = polygons[j];
                        if (p0.BoundedBy.Overlaps(p1.BoundedBy, lengthDelta))
                        {
                            //Determine if p0 is contained in p1
                            bool contained = true;
                            for (int k = 0; k < p0.Points.Count; k++)
                            {
                                if (!p1.Contains(p0.Points[k], lengthDelta, xAxis, yAxis, true))
                                {
                                    contained = false;
                                    break;
                                }
                            }
                            if (contained)
                            {
                                parents[i] = j;
                                break;
                            }
                        }
                    }
                }
            }
            FillPolygonHierarchy(ref list, polygons, ref parents, -1);
            return list;
        }


        /// <summary>
        /// Appends each polygon whose parent is the given one, followed at once by its own
        /// descendants, so every top-level polygon comes before its inner ones. Only polygons with
        /// a parent are marked IsInner.
        /// </summary>
        private void FillPolygonHierarchy(ref List<Polygonf> target, List<Polygonf> source,
                                            ref int[] parents, int parent)
        {
            for (int i = 0; i < parents.Length; i++)
            {
                if (parents[i] == parent)
                {
                    target.Add(source[i]);
                    if (parent != -1)
                        target[target.Count - 1].IsInner = true;
                    FillPolygonHierarchy(ref target, source, ref parents, i);
                }
            }
        }

        /// <summary>
        /// Linear search returning the first stored point within delta, otherwise appending the
        /// point. Each call costs one pass over the list, so Cut grows quadratically with the
        /// number of section points.
        /// </summary>
        private int GetPointListIndex(ref List<Vec3f> list, Vec3f point, float delta)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].SameCoordinates(point, delta))
                    return i;
            }
            list.Add(point);

            return list.Count - 1;
        }

        /// <summary>
        /// Añade un segmento al diccionario
        /// </summary>
        /// <param name="segmentTree">Diccionario</param>
        /// <param name="s0">Primer punto del segmento</param>
        /// <param name="s1">Segundo punto del segmento</param>
        private void PutSegmentToDict(ref Dictionary<int, List<int>> segmentTree, int s0, int s1)
        {
            List<int> segment = null;
            if (segmentTree.ContainsKey(s0))
            {
                segment = segmentTree[s0];
            }
            else
            {
                segment = new List<int>();
                segmentTree[s0] = segment;
            }

            if (!segment.Contains(s1))
                segment.Add(s1);
        }



        /// <summary>
        /// Builds a new set whose points are each passed through matrix into a new Coordinate node.
        /// normal and index are assigned the same objects as in its, so normals are not transformed
        /// and edits to either index list show in both. Flags, Id and transformationMatrix keep the
        /// new set's defaults.
        /// </summary>
        public static IndexedTriangleSet operator *(IndexedTriangleSetBase its, Matrix4f matrix)
        {
            IndexedTriangleSet its2 = new IndexedTriangleSet();

            Coordinate c0 = ((Coordinate)its.coord);
            Coordinate c1 = new Coordinate();
            for (int i = 0; i < c0.Point.Count; i++)
            {
                c1.Point.Add(new Vec3f(c0.Point[i]) * matrix);
            }
            its2.coord = c1;
            its2.normal = its.normal;
            its2.index = its.index;
            return its2;
        }
    }
}
