using System;
using System.Collections.Generic;
using System.Linq;

namespace X3DSharp
{
    /// <summary>
    /// Geometry routines over IndexedTriangleSet meshes. Triangle indices in the lists below are
    /// offsets into Index (a multiple of 3), while GetBBOfTriangle takes offset / 3.
    /// </summary>
    public static class MathRoutines
    {
        /// <summary>
        /// Tolerance used by EpsilonToZero and by duplicate-vertex detection in GetInnerPoints.
        /// Values with magnitude up to 0.01 count as zero.
        /// </summary>
        private const float localTolerance = 1E-2f;

        #region Collision Detection

        /**
         * Calcula el volumen del solapamiento entre dos volúmenes
         * + Construimos P1 e P2 (vértices que están en el interior de los volúmenes y vice-versa)
         * + Para cada punto de P1 y P2 buscamos en los polígonos P1 si hay polígonos que lo contengan, 
         *      calculando la distancia al mismo y haciéndonos con la menor; hacemos lo mismo con los polígonos 
         *      contenidos en P2.
         *      * Si el punto en cuestión es el vértice de un polígono, sólo calculamos la distancia si
         *        no es el vértice de ningún polígono que lo contenga
         *      * Al calcular las distancias de los puntos de penetración con los polígonos que lo contienen obtenemos
         *        las mayores distancias de penetración; queda entonces devolver la mayor de éstas. Para ello no
         *        recorremos las listas de elementos de penetración y los polígonos que los contienen.
         *      * Si no hay penetración (lo que ocurre cuando las esferas contenedoras son iguales o los poliedros están
         *        anidados) no calculamos la profundidad de penetración como se ha explicado, en su lugar
         *        calculamos la mayor distancia de cada vértice del poliedro a todos los puntos del otro y
         *        devolvemos la menor de éstas
         *      ** Para calcular las distancias de o a los puntos de penetración empleamos d(P, Plano(pq)).
         * @param volume1 primer volumen
         * @param volume2 segundo volumen
         * @param epsilon margen de error empleado
         */
        public static float GetCollisionDepth(IndexedTriangleSet volume1, IndexedTriangleSet volume2, float epsilon, int index1, int index2)
        {
            // remove until Epsilon effect is analized
            epsilon = 0;

            // The casts assume Coord holds a Coordinate. Any other node type makes the cast throw
            // InvalidCastException.
            MFVec3f allPoints1 = ((Coordinate)volume1.Coord).Point;
            MFVec3f allPoints2 = ((Coordinate)volume2.Coord).Point;

            //tomamos poliedros
            List<int> triangles1 = new List<int>();
            // Both lists hold Index offsets of triangles involved in penetration. GetInnerPoints
            // fills them first, and the triangle-pair loop below adds to them.
            List<int> triangles2 = new List<int>();

            //** metemos puntos de penetración en 'innerPoints1' y 'innerPoints2'
            //metemos los puntos interiores
            //el indice del primer triangulo la metemos en la lista, que luego se usara en las comprobaciones
            List<int> innerPoints1 = GetInnerPoints(allPoints1,
                                                    volume1,
                                                    volume2,
                                                    epsilon,
                                                    ref triangles1);

            // The roles are swapped here, so innerPoints2 holds the vertices of volume2 that lie
            // inside volume1.
            List<int> innerPoints2 = GetInnerPoints(allPoints2,
                                                    volume2,
                                                    volume1,
                                                    epsilon,
                                                    ref triangles2);

            // The scan starts at the triangle after index1 (an Index offset), so triangles before
            // and at index1 are never tested. index2 is not used in this overload.
            for (int i = index1 + 3; i < volume1.Index.Count; i += 3)
            {
                Vec3f vp10 = allPoints1[volume1.Index[i]];
                Vec3f vp11 = allPoints1[volume1.Index[i + 1]];
                Vec3f vp12 = allPoints1[volume1.Index[i + 2]];

                // The triangle's bounding box is computed once per outer triangle. It is reused
                // for every triangle of volume2.
                BoundingBoxObject bb1 = volume1.GetBBOfTriangle(i / 3);

                for (int j = 0; j < volume2.Index.Count; j += 3)
                {
                    // A pair is skipped only when both triangles are already recorded, because it
                    // cannot add anything new.
                    if (!triangles1.Contains(i) || !triangles2.Contains(j))
                    {
                        Vec3f vp20 = allPoints2[volume2.Index[j]];
                        Vec3f vp21 = allPoints2[volume2.Index[j + 1]];
                        Vec3f vp22 = allPoints2[volume2.Index[j + 2]];

                        // The cheap box test runs first, so the exact triangle test only runs on
                        // candidate pairs.
                        if(bb1.Overlaps(volume2.GetBBOfTriangle(j/ 3), epsilon) && 
                            TrianglesIntersect(vp10, vp11, vp12, vp20, vp21, vp22, epsilon))
                        {
                            // Contains checks keep each list free of duplicates. The later
                            // distance loops would otherwise evaluate the same triangle twice.
                            if (!triangles1.Contains(i))
                            {
                                triangles1.Add(i);
                            }
                            if (!triangles2.Contains(j))
                            {
                                triangles2.Add(j);
                            }
                        }
                    }
                }
            }

            // This holds the largest per-point minimum. It stays negative infinity if both
            // inner-point lists are empty inside the first branch.
            float maximoDePene = float.NegativeInfinity;

            float d;
             // si hay alguna punto dentro 
            if ((innerPoints1.Count > 0 && triangles2.Count > 0) || (innerPoints2.Count > 0 && triangles1.Count > 0))
            {
                //<=1: hay penetracion,
                float overlapping = volume1.GetBoundingBox().Overlap(volume2.GetBoundingBox());
                // hay penetración
                foreach (int point in innerPoints1)
                {
                    // If no triangle passes the cap, pointMinimum stays positive infinity, and so
                    // does the result.
                    float pointMinimum = float.PositiveInfinity;
                    // Distance is measured to the triangle's plane, not the triangle itself, so a
                    // far-off triangle in the same plane can give 0.
                    foreach (int ownerTriangle in triangles2)
                    {
                        // no consideramos todos, solo los significativos
                        d = CommonMathRoutines.DistanceToTrianglePlane(allPoints1[point],
                                                                allPoints2[volume2.Index[ownerTriangle]],
                                                                allPoints2[volume2.Index[ownerTriangle + 1]],
                                                                allPoints2[volume2.Index[ownerTriangle + 2]]);
                        if (d <= overlapping)
                        {
                            pointMinimum = Math.Min(d, pointMinimum);
                        }
                    }

                    // Each inner point contributes its shallowest exit, and the deepest of those
                    // becomes the penetration depth.
                    maximoDePene = Math.Max(pointMinimum, maximoDePene);
                }

                // This is the same computation with the roles swapped: points of volume2 against
                // penetration triangles of volume1.
                for (int point = 0; point < innerPoints2.Count; point++)
                {
                    float pointMinimum = float.PositiveInfinity;

                    for (int ownerTriangle = 0; ownerTriangle < triangles1.Count; ownerTriangle++)
                    {
                        d = CommonMathRoutines.DistanceToTrianglePlane(allPoints2[innerPoints2[point]],
                                                                allPoints1[volume1.Index[triangles1[ownerTriangle]]],
                                                                allPoints1[volume1.Index[triangles1[ownerTriangle] + 1]],
                                                                allPoints1[volume1.Index[triangles1[ownerTriangle] + 2]]);
                        if (d <= overlapping)
                        {
                            pointMinimum = Math.Min(d, pointMinimum);
                        }
                    }
                    maximoDePene = Math.Max(pointMinimum, maximoDePene);
                }
            }
            else
            {
                // The sign marks the case. It is positive when some triangles touch but no vertex
                // is inside, and negative when the meshes are apart, which makes the result a
                // negative separation.
                int external = 1;
                //si no hay puntos dentro
                if (triangles1.Count == 0 && triangles2.Count == 0)
                {
                    external = -1;
                }

                // for each point of the first, compute max distance to second
                maximoDePene = GetThatDistance(volume1, volume2, triangles2);

                float maximo2 = GetThatDistance(volume2, volume1, triangles1);
                // The smaller of the two directional distances is kept. For example, 3 from
                // volume1 to volume2 and 2 from volume2 to volume1 gives 2, and -2 if apart.
                maximoDePene = Math.Min(maximo2, maximoDePene);
                maximoDePene = maximoDePene * external;
            }

            return maximoDePene;
        }

        /// <summary>
        /// This is the per-axis version. It writes the smallest depth found along X, Y and Z into
        /// x, y and z. Unlike the overload above, epsilon is used as given.
        /// </summary>
        public static void GetCollisionDepth(IndexedTriangleSet volume1, IndexedTriangleSet volume2, float epsilon, int index1, int index2, ref float x, ref float y, ref float z)
        {
            MFVec3f allPoints1 = ((Coordinate)volume1.Coord).Point;
            MFVec3f allPoints2 = ((Coordinate)volume2.Coord).Point;

            List<int> triangles1 = new List<int>();
            List<int> triangles2 = new List<int>();
            // Seeding the lists means these triangles count as penetration triangles even if no
            // vertex of theirs is inside.
            triangles1.Add(index1);
            triangles2.Add(index2);

            List<int> innerPoints1 = GetInnerPoints(allPoints1, volume1, volume2, epsilon, ref triangles1);
            List<int> innerPoints2 = GetInnerPoints(allPoints2, volume2, volume1, epsilon, ref triangles2);

            // Infinity means no depth was found yet on that axis. GetDepths only lowers these
            // values.
            x = float.PositiveInfinity;
            y = float.PositiveInfinity;
            z = float.PositiveInfinity;

            if (innerPoints1.Count > 0 || innerPoints2.Count > 0)
            {
                for (int index = 0; index < innerPoints1.Count; index++)
                {
                    // The bounding box of the point's own mesh decides the ray direction. The ray
                    // is cast against the other mesh.
                    GetDepths(allPoints1[innerPoints1[index]], volume1.GetBoundingBox(), volume2, epsilon, ref x, ref y, ref z);
                }
                for (int index = 0; index < innerPoints2.Count; index++)
                {
                    GetDepths(allPoints2[innerPoints2[index]], volume2.GetBoundingBox(), volume1, epsilon, ref x, ref y, ref z);
                }
            }
            else
            {
                // With no inner points, every vertex of both meshes is probed instead.
                for (int i = 0; i < allPoints1.Count; i++)
                {
                    GetDepths(allPoints1[i], volume1.GetBoundingBox(), volume2, epsilon, ref x, ref y, ref z);
                }
                for (int i = 0; i < allPoints2.Count; i++)
                {
                    GetDepths(allPoints2[i], volume2.GetBoundingBox(), volume1, epsilon, ref x, ref y, ref z);
                }
            }

            // Any axis where no ray hit the other mesh falls back to the gap between vertices and
            // the other mesh's bounding box planes.
            if (float.IsInfinity(x) || float.IsInfinity(y) || float.IsInfinity(z))
            {
                float auxX = float.PositiveInfinity;
                float auxY = float.PositiveInfinity;
                float auxZ = float.PositiveInfinity;

                BoundingBoxObject bb = volume2.GetBoundingBox();
                for (int i = 0; i < allPoints1.Count; i++)
                {
                    Vec3f point = allPoints1[i];
                    // This is the distance to the nearer X face of the other box. For example,
                    // point.X = 5 with box X in [0, 4] gives min(1, 5) = 1.
                    auxX = Math.Min(auxX, Math.Min(Math.Abs(point.X - bb.MaxX), Math.Abs(point.X - bb.MinX)));
                    auxY = Math.Min(auxY, Math.Min(Math.Abs(point.Y - bb.MaxY), Math.Abs(point.Y - bb.MinY)));
                    auxZ = Math.Min(auxZ, Math.Min(Math.Abs(point.Z - bb.MaxZ), Math.Abs(point.Z - bb.MinZ)));
                }

                bb = volume1.GetBoundingBox();
                for (int i = 0; i < allPoints2.Count; i++)
                {
                    Vec3f point = allPoints2[i];
                    auxX = Math.Min(auxX, Math.Min(Math.Abs(point.X - bb.MaxX), Math.Abs(point.X - bb.MinX)));
                    auxY = Math.Min(auxY, Math.Min(Math.Abs(point.Y - bb.MaxY), Math.Abs(point.Y - bb.MinY)));
                    auxZ = Math.Min(auxZ, Math.Min(Math.Abs(point.Z - bb.MaxZ), Math.Abs(point.Z - bb.MinZ)));
                }

                // Only axes still unresolved take the fallback. Values already found by ray
                // casting are kept.
                if (float.IsInfinity(x))
                {
                    x = auxX;
                }

                if (float.IsInfinity(y))
                {
                    y = auxY;
                }

                if (float.IsInfinity(z))
                {
                    z = auxZ;
                }
            }
        }

        /// <summary>
        /// Casts three axis-aligned rays from begin into volume and lowers x, y and z to the
        /// furthest hit on each ray.
        /// </summary>
        static void GetDepths(Vec3f begin,
                              BoundingBoxObject bb,
                              IndexedTriangleSet volume, 
                              float epsilon,
                              ref float x, 
                              ref float y, 
                              ref float z)
        {
            BoundingBoxObject bbObj = volume.GetBoundingBox();
            float m;
            // The ray points toward the far side of begin's own box, so a point in the upper half
            // shoots downward. Its length is the other volume's extent on that axis.
            Vec3f end = new Vec3f((begin.X > bb.MinX + (bb.MaxX - bb.MinX) / 2) ? begin.X - bbObj.XDim : begin.X + bbObj.XDim,
                                   begin.Y, begin.Z);
            m = GetDistanceOnDirection(begin, end, volume, epsilon);
            // Negative infinity means the ray hit nothing, so the axis is left unchanged.
            if (m != float.NegativeInfinity)
            {
                x = Math.Min(m, x);
            }

            end = new Vec3f(begin.X,
                              (begin.Y > bb.MinY + (bb.MaxY - bb.MinY) / 2) ? begin.Y - bbObj.YDim : begin.Y + bbObj.YDim,
                              begin.Z);
            m = GetDistanceOnDirection(begin, end, volume, epsilon);
            if (m != float.NegativeInfinity)
            {
                y = Math.Min(m, y);
            }

            end = new Vec3f(begin.X,
                      begin.Y,
                              (begin.Z > bb.MinZ + (bb.MaxZ - bb.MinZ) / 2) ? begin.Z - bbObj.ZDim : begin.Z + bbObj.ZDim);
            m = GetDistanceOnDirection(begin, end, volume, epsilon);
            if (m != float.NegativeInfinity)
            {
                z = Math.Min(m, z);
            }
        }

        /// <summary>
        /// Returns the distance from begin to the furthest triangle crossing on segment begin-end,
        /// or negative infinity if no triangle is hit.
        /// </summary>
        static float GetDistanceOnDirection(Vec3f begin, Vec3f end, IndexedTriangleSet volume, float epsilon)
        {
            MFVec3f points = ((Coordinate)volume.Coord).Point;
            // The segment's own box is used to reject triangles cheaply before the exact
            // intersection test.
            BoundingBoxObject bb = new BoundingBoxObject(begin, end);
            float distance = float.NegativeInfinity;
            for (int i = 0; i < volume.Index.Count; i += 3)
            {
                if (bb.Overlaps(volume.GetBBOfTriangle(i / 3), epsilon))
                {
                    Vec3f intersectP = new Vec3f();
                    CommonMathRoutines.SegmentIntersectTriangle(begin, end,
                                                              points[volume.Index[i]],
                                                              points[volume.Index[i + 1]],
                                                              points[volume.Index[i + 2]],
                                                              epsilon, ref intersectP);
                    // The hit is detected by the X coordinate not being NaN, not by a return
                    // value. This relies on SegmentIntersectTriangle leaving NaN in intersectP on
                    // a miss.
                    if (!float.IsNaN(intersectP.X))
                    {
                        distance = Math.Max(begin.Distance(intersectP), distance);
                    }
                }
            }
            return distance;
        }

        /**
         * Cálculo de la distancia de los puntos de un volumen a otro, entendido éste como suma de sus triangulos
         * @param volume1 volumen de los puntos
         * @param volume2 volumen
         * @param triangles2 lista de polígonos que contienen al punto
         */
        private static float GetThatDistance(IndexedTriangleSet volume1, IndexedTriangleSet volume2, List<int> triangles2)
        {
            MFVec3f allPoints1 = ((Coordinate)volume1.Coord).Point;
            MFVec3f allPoints2 = ((Coordinate)volume2.Coord).Point;
            
            // An empty list is filled with every triangle of volume2. Because the list is the
            // caller's, the fill remains visible after return.
            if (triangles2.Count == 0)
            {
                for (int i = 0; i < volume2.Index.Count; i += 3)
                {
                    triangles2.Add(i);
                }
            }

            // NaN marks "not set yet", since every comparison with NaN is false. The IsNaN checks
            // seed the value from the first candidate.
            float maxDistance = float.NaN;
            for (int i = 0; i < allPoints1.Count; i++)
            {
                Vec3f point = allPoints1[i];
                float pointMinimum = float.NaN;
                for (int j = 0; j < triangles2.Count; j++)
                {
                    int triangle = triangles2[j];
                    Vec3f vp20 = allPoints2[volume2.Index[triangle]];
                    Vec3f vp21 = allPoints2[volume2.Index[triangle + 1]];
                    Vec3f vp22 = allPoints2[volume2.Index[triangle + 2]];

                    float d = CommonMathRoutines.DistanceToTriangle(point, vp20, vp21, vp22);
                    if (float.IsNaN(pointMinimum) || d < pointMinimum)
                    {
                        pointMinimum = d;
                    }
                }
                //comparamos con el maximo, si es menor lo actualizamos
                if (pointMinimum < maxDistance || float.IsNaN(maxDistance))
                {
                    maxDistance = pointMinimum;
                }
            }
            return maxDistance;
        }

        /**
          * Calcula la lista de los vértices internos al volumen 2
          * Se rellena la lista de triangulos que contienen algún punto de penetración
          * @param allPoints1 todos los puntos
          * @param volume1 volumen al que pertenecen los puntos
          * @param volume2 volumen
          * @param triangles1 rellena contiene los triangulos de penetración
          * @param list devuelve la lista de puntos internos
          */
        private static List<int> GetInnerPoints(MFVec3f allPoints1,
                                                IndexedTriangleSet volume1,
                                                IndexedTriangleSet volume2,
                                                float epsilon,
                                                ref List<int> triangles1)
        {

            // Returns indices into allPoints1 of vertices inside volume2. Each triangle of volume1
            // that uses such a vertex is appended to triangles1 as its Index offset.
            List<int> result = new List<int>();

            //for each vertex of shape1
            for (int i = 0; i < allPoints1.Count; i++)
            {

                // i is new on every iteration and only indices below i are ever added, so this
                // check never skips anything.
                if (!result.Contains(i))
                {
                    Vec3f point = allPoints1[i];

                    if (PointInsideVolume(point, volume1, volume2, epsilon))
                    {
                        // Vertices within localTolerance of one already kept are not added again.
                        // Their triangles are still recorded below.
                        bool isRepited = false; // we can't have two points with same values
                        foreach (int j in result)
                        {
                            if (allPoints1[j].SameCoordinates(point, localTolerance))
                            {
                                isRepited = true;
                                break;
                            }
                        }
                        //no repetimos indices en la lista de puntos internos
                        if (!isRepited)
                        {
                            result.Add(i);
                        }

                        // build coordIndex list to know triangles of the interpenetration
                        // and take segmented volume An-1
                        var numItems = volume1.Index.Count;
                        // Scanning all of Index for each inner vertex costs O(vertices × indices)
                        // in the worst case.
                        for (int j = 0; j < numItems; j += 3)
                        {
                            if (i == volume1.Index[j] || i == volume1.Index[j + 1] || i == volume1.Index[j + 2])
                            {
                                if (!triangles1.Contains(j))
                                {
                                    triangles1.Add(j);
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /**
         *  Cálculo de la distancia máxima de un punto al otro
         * @param thisPoints contenedor de puntos de origen
         * @param otherPoints contenedor de puntos de destino
         */
        private static float GetMaxDistance(MFVec3f thisPoints, MFVec3f otherPoints)
        {
            float maxDst = 0;
            for (int i = 0; i < thisPoints.Count; i++)
            {
                Vec3f thisPoint = thisPoints[i];
                for (int j = 0; j < otherPoints.Count; j++)
                {
                    float d = thisPoint.Distance(otherPoints[j]);
                    if (d > maxDst)
                    {
                        maxDst = d;
                    }
                }
            }
            return maxDst;
        }
        #endregion Collision Detection

        #region Include

        /**
         * Calcula el 'volumen' de infracción del volumen 1 en el volumen 2
         * + si 'Include'
         * ++ Si 'entirelyInside' interior: resulta el máximo de las distancias una a una 
         *      de los puntos límites
         *      + la suma de las coordenadas menores del interno menos la suma de las menores del externo
         *      -> p1^n - p2^n + p1^n - p2^n + p1^n - p2^n = (p1^i + p1^(i+1) + p1^(i+2)) - 
         *                                                   (p2^i + p2^(i+1) + p2^(i+2));
         *      + la minima de la suma de las coordenadas mayores del interno menos
         *                     la 'suma' de las mayores del externo
         *      -> p1^m - p2^m + p1^m - p2^m +  = (p1^i + p1^(i+1) + p1^(i+2)) - 
         *                                        (p2^i + p2^(i+1) + p2^(i+2));
         *
         * ++ Si 'entirelyOutside' exterior: su valor es la la menor de las distancias de cada uno
         *      de los pares de puntos mediante la EuclideanDistance (por tanto positivo)
         * + Si 'not Include' negamos el valor anterior
         */
        public static float GetIncludeDepth(IndexedTriangleSet inner, IndexedTriangleSet outer, float epsilon, bool entirelyInside)
        {
            BoundingBoxObject bbInner = inner.GetBoundingBox();
            BoundingBoxObject bbOuter = outer.GetBoundingBox();

            float d;

            if (entirelyInside)
            {
                // Per axis, this takes the larger of the two face gaps. Across axes it keeps the
                // smallest. For example, gaps X (1, 3), Y (2, 2) and Z (5, 0) give min(3, 2, 5) =
                // 2.
                d = Math.Max(Math.Abs(bbInner.MaxX - bbOuter.MaxX), Math.Abs(bbInner.MinX - bbOuter.MinX));
                d = Math.Min(Math.Max(Math.Abs(bbInner.MaxY - bbOuter.MaxY), Math.Abs(bbInner.MinY - bbOuter.MinY)), d);
                d = Math.Min(Math.Max(Math.Abs(bbInner.MaxZ - bbOuter.MaxZ), Math.Abs(bbInner.MinZ - bbOuter.MinZ)), d);
            }
            else
            {
                // This outside branch takes the nearest opposite-face gap on each axis and then
                // the minimum across axes. The result is never negative.
                d = Math.Min(Math.Abs(bbInner.MinX - bbOuter.MaxX), Math.Abs(bbInner.MaxX - bbOuter.MinX));
                d = Math.Min(Math.Min(Math.Abs(bbInner.MinY - bbOuter.MaxY), Math.Abs(bbInner.MaxY - bbOuter.MinY)), d);
                d = Math.Min(Math.Min(Math.Abs(bbInner.MinZ - bbOuter.MaxZ), Math.Abs(bbInner.MaxZ - bbOuter.MinZ)), d);
            }
            return d;
        }

        /// <summary>
        /// This is the per-axis form of the overload above. Note that its outside branch takes the
        /// larger opposite-face gap on each axis.
        /// </summary>
        public static void GetIncludeDepth(IndexedTriangleSet inner, IndexedTriangleSet outer, float epsilon, bool entirelyInside, ref float x, ref float y, ref float z)
        {
            BoundingBoxObject bbInner = inner.GetBoundingBox();
            BoundingBoxObject bbOuter = outer.GetBoundingBox();

            if (entirelyInside)
            {
                x = Math.Max(Math.Abs(bbInner.MaxX - bbOuter.MaxX), Math.Abs(bbInner.MinX - bbOuter.MinX));
                y = Math.Max(Math.Abs(bbInner.MaxY - bbOuter.MaxY), Math.Abs(bbInner.MinY - bbOuter.MinY));
                z = Math.Max(Math.Abs(bbInner.MaxZ - bbOuter.MaxZ), Math.Abs(bbInner.MinZ - bbOuter.MinZ));
            }
            else
            {
                x = Math.Max(Math.Abs(bbInner.MinX - bbOuter.MaxX), Math.Abs(bbInner.MaxX - bbOuter.MinX));
                y = Math.Max(Math.Abs(bbInner.MinY - bbOuter.MaxY), Math.Abs(bbInner.MaxY - bbOuter.MinY));
                z = Math.Max(Math.Abs(bbInner.MinZ - bbOuter.MaxZ), Math.Abs(bbInner.MaxZ - bbOuter.MinZ));
            }
        }

        /// <summary>
        /// Returns the distance from p0 to the nearest triangle crossing on segment p0-p1. If
        /// nothing is crossed, it returns the full segment length.
        /// </summary>
        private static float GetDistanceInDirection(Vec3f p0,
                                                    Vec3f p1,
                                                    IndexedTriangleSet outer,
                                                    float epsilon)
        {
            float d = p0.Distance(p1);
            MFVec3f triangles = ((Coordinate)outer.Coord).Point;
            for (int i = 0; i < outer.Index.Count; i += 3)
            {
                Vec3f p = new Vec3f();
                if (CommonMathRoutines.SegmentIntersectTriangle(p0, p1,
                                               triangles[outer.Index[i]],
                                               triangles[outer.Index[i + 1]],
                                               triangles[outer.Index[i + 2]],
                                               epsilon, ref p))
                {
                    d = Math.Min(p0.Distance(p), d);
                }
            }
            return d;
        }

        /**
        * nB: El epsilon en esta función siempre se pasa positivo pues ya incluye el signo que indica si el
        *     volumen externo está expandido o no
        */
        public static bool PointInsideVolume(Vec3f point,
                                             IndexedTriangleSet ownerVolume,
                                             IndexedTriangleSet targetVolume,
                                             float epsilon)
        {
            BoundingBoxObject bbTargetVolume = targetVolume.GetBoundingBox();

            // A point outside the target's box, widened by epsilon, cannot be inside, so the ray
            // cast is skipped.
            if ((!bbTargetVolume.Overlaps(point, epsilon)))
            {
                return false;
            }

            BoundingBoxObject bbOwnerVolume = ownerVolume.GetBoundingBox();

            //To test if point is inside poly check how many times a beam cast from the 
            //point crosses the polygon. To check for crossings, check for triangle crossing
            //instead of polygon crossing because we assume they are convex.

            //Construction of the beam
            float z = ((bbOwnerVolume.MaxZ + bbOwnerVolume.MinZ) / 2 > point.Z) ?
                         point.Z + bbTargetVolume.ZDim * 2 : point.Z - bbTargetVolume.ZDim * 2;

            Vec3f pointBeam = new Vec3f(point.X, point.Y, z);

            MFVec3f points = ((Coordinate)targetVolume.Coord).Point;
            // An empty target has no surface to cross.
            if (points.Count == 0)
            {
                return false;
            }

            //'crossList' gets the number of ocurrences; when a vertex is shared, we must count it only once
            List<Vec3f> crossList = new List<Vec3f>();

            for (int i = 0; i < targetVolume.Index.Count; i += 3)
            {
                BoundingBoxObject bb = targetVolume.GetBBOfTriangle(i / 3);
                // Only triangles whose box meets the ray's box go on to the exact test.
                if (bb.Overlaps(point, pointBeam, epsilon))
                {
                    Vec3f v0, v1, v2;
                    // A nonzero epsilon takes vertices from GetPoint, which shifts them by
                    // epsilon. A zero epsilon uses the raw coordinates.
                    if (epsilon == 0)
                    {
                        v0 = points[targetVolume.Index[i]];
                        v1 = points[targetVolume.Index[i + 1]];
                        v2 = points[targetVolume.Index[i + 2]];
                    }
                    else
                    {
                        v0 = targetVolume.GetPoint(i, epsilon);
                        v1 = targetVolume.GetPoint(i + 1, epsilon);
                        v2 = targetVolume.GetPoint(i + 2, epsilon);
                    }

                    Vec3f intersectionPoint = new Vec3f();
                    //checks if the ray cuts the triangle
                    if (CommonMathRoutines.SegmentIntersectTriangle(point, pointBeam, v0, v1, v2, epsilon, ref intersectionPoint))
                    {
                        //si el punto de intersección no es distinto del origen lo contamos
                        if (!intersectionPoint.SameCoordinates(point, Math.Abs(epsilon)))
                        {
                            //si se corta con un triangulo por segunda vez no lo metemos
                            bool isRepetitive = false;
                            // A crossing through a shared edge or vertex is reported by several
                            // triangles. Merging nearby hits counts it once.
                            for (int j = 0; j < crossList.Count; j++)
                            {
                                if (intersectionPoint.SameCoordinates(crossList[j], Math.Abs(epsilon)))
                                {
                                    isRepetitive = true;
                                    break;
                                }
                            }

                            if (!isRepetitive)
                            {
                                crossList.Add(intersectionPoint);
                            }
                        }
                    }
                }
            }

            // several errors: if the point on contour, if contour point is the same of diferent triangle etc
            return Math.IEEERemainder(crossList.Count, 2) != 0;
        }

        #endregion Include

        #region Only methods for exclude

        /**
         * Añadimos una pequeña contracción in-situ a cada triángulo del perímetro del celda
         */
        public static void EnlargeTriangle(float epsilon,
                                        Vec3f t0, Vec3f t1, Vec3f t2,
                                        ref Vec3f n0, ref Vec3f n1, ref Vec3f n2)
        {
            n0 = PointOnLineAtDistance(t0, t1.PointInBetween(t2), -epsilon);
            n1 = PointOnLineAtDistance(t1, t0.PointInBetween(t2), -epsilon);
            n2 = PointOnLineAtDistance(t2, t1.PointInBetween(t0), -epsilon);
        }

        /**
         * desplazamos el punto en la dirección marcada la distancia marcada
         * @param a primer punto
         * @param b segundo punto
         * @param d distancia a mover
         */
        private static Vec3f PointOnLineAtDistance(Vec3f a, Vec3f b, float d)
        {
            Vec3f dir = a - b;
            dir.Normalize();
            return (a + dir * d);
        }
        
        private static bool SameCoordinates(float x1, float y1, float x2, float y2, float epsilon)
        {
            return (Math.Abs(x1 - x2) < epsilon && Math.Abs(y1 - y2) < epsilon);
        }

        /**
        * Anula los valores que no superan la tolerancia local
        * @param v valor actual
        */
        private static float EpsilonToZero(float v)
        {
            if (Math.Abs(v) > Math.Abs(localTolerance))
                return v;
            else
                return 0;
            
        }

        private static bool TrianglesBBOverlap(Vec3f v10, Vec3f v11, Vec3f v12,
                                               Vec3f v20, Vec3f v21, Vec3f v22,
                                               float epsilon)
        {
            // The second Max and Min repeat v10 instead of comparing v11 with v12. Because of the
            // first pair, the result is still the true extent of the three values.
            float maxX0 = Math.Max(Math.Max(v10.X, v11.X), Math.Max(v10.X, v12.X));
            float minX0 = Math.Min(Math.Min(v10.X, v11.X), Math.Min(v10.X, v12.X));
            float maxY0 = Math.Max(Math.Max(v10.Y, v11.Y), Math.Max(v10.Y, v12.Y));
            float minY0 = Math.Min(Math.Min(v10.Y, v11.Y), Math.Min(v10.Y, v12.Y));
            float maxZ0 = Math.Max(Math.Max(v10.Z, v11.Z), Math.Max(v10.Z, v12.Z));
            float minZ0 = Math.Min(Math.Min(v10.Z, v11.Z), Math.Min(v10.Z, v12.Z));

            float maxX1 = Math.Max(Math.Max(v20.X, v21.X), Math.Max(v20.X, v22.X));
            float minX1 = Math.Min(Math.Min(v20.X, v21.X), Math.Min(v20.X, v22.X));
            float maxY1 = Math.Max(Math.Max(v20.Y, v21.Y), Math.Max(v20.Y, v22.Y));
            float minY1 = Math.Min(Math.Min(v20.Y, v21.Y), Math.Min(v20.Y, v22.Y));
            float maxZ1 = Math.Max(Math.Max(v20.Z, v21.Z), Math.Max(v20.Z, v22.Z));
            float minZ1 = Math.Min(Math.Min(v20.Z, v21.Z), Math.Min(v20.Z, v22.Z));

            return BoundingBoxObject.Overlap(minX0, maxX0, minY0, maxY0, minZ0, maxZ0,
                                            minX1, maxX1, minY1, maxY1, minZ1, maxZ1, epsilon);
        }

        /**
         * Calcula el intervalo de segmentación t1 == t2
         * @param dv0, dv1, dv2 distancia de los vértices al otro plano
         * @param v0, v1 (o v2) dos aristas del triangulo
         * @param ret intervalo
         * @return dos puntos correspondientes a las proyecciones de segmentación de las aristas 
         *           del triangulo sobre la linea de interseccion de los dos planos
         */
        private static void GetIntervals(float dv0, float dv1, float dv2, Vec3f v0,
                                                        Vec3f v1, Vec3f v2, Vec3f D,
                                                        ref float i1, ref float i2)
        {
            float x = Math.Abs(D.X);
            float y = Math.Abs(D.Y);
            float z = Math.Abs(D.Z);

            int vals;

            if (x > y && x > z)
            {
                vals = 0;
            }
            else if (y > x && y > z)
            {
                vals = 1;
            }
            else
            {
                vals = 2;
            }

            float c0 = v0[vals];
            float c1 = v1[vals];
            float c2 = v2[vals];

            // The lone vertex is the one whose sign differs from the other two. Each interval end
            // lies where an edge from it crosses the other plane. For example, c0 = 0, c2 = 4, dv0
            // = 1, dv2 = -1 gives 2.
            if (Math.Sign(dv0) == Math.Sign(dv1))
            {
                i1 = c0 + (c2 - c0) * (dv0 / (dv0 - dv2));
                i2 = c1 + (c2 - c1) * (dv1 / (dv1 - dv2));
            }
            else if (Math.Sign(dv0) == Math.Sign(dv2))
            {
                i1 = c0 + (c1 - c0) * (dv0 / (dv0 - dv1));
                i2 = c2 + (c1 - c2) * (dv2 / (dv2 - dv1));
            }
            else
            {
                i1 = c1 + (c0 - c1) * (dv1 / (dv1 - dv0));
                i2 = c2 + (c0 - c2) * (dv2 / (dv2 - dv0));
            }

            // The interval is sorted so that i1 ≤ i2, which the overlap test in TrianglesIntersect
            // relies on.
            float temp = i1;
            i1 = Math.Min(i1, i2);
            i2 = Math.Max(temp, i2);
        }

        #endregion

        /// <summary>
        /// True when any two vertices coincide within epsilon, which collapses the triangle to a
        /// segment or a point.
        /// </summary>
        public static bool DegenerateTriangle(Vec3f v10, Vec3f v11, Vec3f v12, float epsilon)
        {
            return v10.SameCoordinates(v11, epsilon) || v11.SameCoordinates(v12, epsilon) || v10.SameCoordinates(v12, epsilon);
        }

        private static bool DegenerateIntersect(Vec3f v10, Vec3f v11, Vec3f v12,
                                                Vec3f v20, Vec3f v21, Vec3f v22, float epsilon)
        {
            // det values: 0 is a proper triangle, 1 collapses to a point (triang*0), and 2
            // collapses to a segment (triang*0 to triang*1).
            int det0 = 0;
            int det1 = 0;
            Vec3f triang10 = v10;
            Vec3f triang11 = v11;
            Vec3f triang20 = v20;
            Vec3f triang21 = v21;

            bool t11 = v10.SameCoordinates(v11, epsilon);
            bool t12 = v11.SameCoordinates(v12, epsilon);
            bool t13 = v10.SameCoordinates(v12, epsilon);

            if (t11 && t12)
            {
                det0 = 1;
                triang10 = v10;
            }
            else if (t11)
            {
                det0 = 2;
                triang10 = v10;
                triang11 = v12;
            }
            else if (t12)
            {
                det0 = 2;
                triang10 = v11;
                triang11 = v10;
            }
            else if (t13)
            {
                det0 = 2;
                triang10 = v12;
                triang11 = v11;
            }

            bool t21 = v20.SameCoordinates(v21, epsilon);
            bool t22 = v21.SameCoordinates(v22, epsilon);
            bool t23 = v20.SameCoordinates(v22, epsilon);

            if (t21 && t22)
            {
                det1 = 1;
                triang20 = v20;
            }
            else if (t21)
            {
                det1 = 2;
                triang20 = v20;
                triang21 = v22;
            }
            else if (t22)
            {
                det1 = 2;
                triang20 = v21;
                triang21 = v20;
            }
            else if (t23)
            {
                det1 = 2;
                triang20 = v22;
                triang21 = v21;
            }

            // Two proper triangles are left to the general plane test in TrianglesIntersect.
            if (det0 == 0 && det1 == 0)
            {
                return false;
            }

            // equal points
            if (det0 == 1 && det1 == 1)
            {
                return triang10.SameCoordinates(triang20, epsilon);
            }

            //aristas coincidentes
            if (det0 == 2 && det1 == 2)
            {
                // For two segments, this builds the plane through segment 1 and the start of
                // segment 2. If the end of segment 2 lies on it, the segments are coplanar and are
                // compared in 2D.
                Vec3f normal = Vec3f.Cross(triang11 - triang10, triang20 - triang10);
                float d = -(normal * triang10);

                float val = EpsilonToZero(normal * triang21 + d);

                //el plano ortogonal proyecta una recta: simplifico 3D en 2D
                int proj1 = 0;
                int proj2 = 1;
                CommonMathRoutines.GetProjections(normal, ref proj1, ref proj2);

                if (val == 0.0f)
                {
                    return CommonMathRoutines.SegmentsIntersect2D(triang10[proj1], triang10[proj2],
                                                                  triang11[proj1], triang11[proj2],
                                                                  triang20[proj1], triang20[proj2],
                                                                  triang21[proj1], triang21[proj2],
                                                                  epsilon);
                }

                // When they are not coplanar, only whether the start of segment 2 lies on segment
                // 1 is checked.
                return (Math.Abs(CommonMathRoutines.DistanceToSegment2D(triang20[proj1], triang20[proj2],
                                         triang10[proj1], triang10[proj2],
                                         triang11[proj1], triang11[proj2])) < epsilon);
            }

            //punto y triangulo
            if (det0 == 0 && det1 == 1)
            {
                return CommonMathRoutines.PointInsideTriangle(v10, v11, v12, triang20, epsilon);
            }

            if (det0 == 0 && det1 == 2)
            {
                return CommonMathRoutines.SegmentIntersectTriangle(triang20, triang21, v10, v11, v12, epsilon);
            }

            if (det0 == 1 && det1 == 2)
            {
                return CommonMathRoutines.PointOnSegment(triang10, triang20, triang21, epsilon);
            }

            if (det0 == 1 && det1 == 0)
            {
                return CommonMathRoutines.PointInsideTriangle(v20, v21, v22, triang10, epsilon);
            }

            if (det0 == 2 && det1 == 0)
            {
                return CommonMathRoutines.SegmentIntersectTriangle(triang10, triang11, v20, v21, v22, epsilon);
            }

            if (det0 == 2 && det1 == 1)
            {
                return CommonMathRoutines.PointOnSegment(triang20, triang10, triang11, epsilon);
            }
            return false;
        }

        /**
         * Comprobación de la intersección de dos triángulos
         * 
         * Tomando como referentes las rectas intersección de cada uno de los planos con el otro; el cálculo
         *      se reduce a calcular los segmentos de intersección entre dos pares de aristas, uno de cada
         *      triangulo, cuyos extremos están a un lado y otro de la recta referente correspondiente.
         * @param triangle1_v0 triangulo 1
         * @param triangle1_v1 triangulo 1
         * @param triangle1_v2 triangulo 1
         * @param triangle2_v0 triangulo 2
         * @param triangle2_v1 triangulo 2
         * @param triangle2_v2 triangulo 2
         */
        public static bool TrianglesIntersect(Vec3f v10, 
                                              Vec3f v11,
                                              Vec3f v12,
                                              Vec3f v20,
                                              Vec3f v21,
                                              Vec3f v22, float epsilon)
        {

            // this tries to solve in collinear case
            if (DegenerateIntersect(v10, v11, v12, v20, v21, v22, epsilon))
            {
                return true;
            }

            //------ plane of the second triangle

            Vec3f N1 = Vec3f.Cross(v21 - v20, v22 - v20);
            N1.Normalize();            

            float d1 = -(N1 * v20);

            //------ first triangle plane is the same as the second triangle

            float dv10 = EpsilonToZero(N1 * v10 + d1);
            float dv11 = EpsilonToZero(N1 * v11 + d1);
            float dv12 = EpsilonToZero(N1 * v12 + d1);

            // Coplanar triangles always return false, so overlapping triangles in the same plane
            // are not reported as intersecting.
            if (dv10 == 0 && dv11 == 0 && dv12 == 0)
            {
                return false;
            }

            // only intersect differents planes
            if ((dv10 == 0 && dv11 != 0 && Math.Sign(dv11) * Math.Sign(dv12) > 0) ||
                 (dv11 == 0 && dv12 != 0 && Math.Sign(dv12) * Math.Sign(dv10) > 0) ||
                 (dv12 == 0 && dv10 != 0 && Math.Sign(dv10) * Math.Sign(dv11) > 0))
            {
                return CommonMathRoutines.PointInsideTriangle(v20, v21, v22, (dv10 == 0) ? v10 : ((dv11 == 0) ? v11 : v12), epsilon);
            }

            //------ the first triangle is entirely at one side or the other of the second

            if ((Math.Sign(dv10) * Math.Sign(dv11) == Math.Sign(dv10) * Math.Sign(dv12)) &&
                (Math.Sign(dv10) * Math.Sign(dv11) == Math.Sign(dv11) * Math.Sign(dv12)))
            {
                return false;
            }

            // calculate plane of the first triangle
            Vec3f N2 = Vec3f.Cross(v11 - v10, v12 - v10);
            N2.Normalize();

            d1 = -(N2 * v10);

            // distances of the second triangle to the plane of the first
            float dv20 = EpsilonToZero(N2 * v20 + d1);
            float dv21 = EpsilonToZero(N2 * v21 + d1);
            float dv22 = EpsilonToZero(N2 * v22 + d1);

            // both planes are the same
            if ((dv20 == 0 && dv21 == 0 && dv22 == 0))
            {
                return false;
            }

            // only intersect different planes
            if ((dv20 == 0 && dv21 != 0 && Math.Sign(dv21) * Math.Sign(dv22) > 0) ||
                 (dv21 == 0 && dv22 != 0 && Math.Sign(dv22) * Math.Sign(dv20) > 0) ||
                 (dv22 == 0 && dv20 != 0 && Math.Sign(dv20) * Math.Sign(dv21) > 0))
            {
                return CommonMathRoutines.PointInsideTriangle(v10, v11, v12, (dv20 == 0) ? v20 : ((dv21 == 0) ? v21 : v22), epsilon);
            }

            if ((Math.Sign(dv20) * Math.Sign(dv21) == Math.Sign(dv20) * Math.Sign(dv22)) &&
               (Math.Sign(dv20) * Math.Sign(dv21) == Math.Sign(dv21) * Math.Sign(dv22)))
            {
                return false;
            }

            // intersection of two planes
            Vec3f D = N1.Cross(N2);

            // segment of the two triangles in the line of intesection
            float isect1_1 = 0;
            float isect1_2 = 0;
            GetIntervals(dv10, dv11, dv12, v10, v11, v12, D, ref isect1_1, ref isect1_2);

            float isect2_1 = 0;
            float isect2_2 = 0;
            GetIntervals(dv20, dv21, dv22, v20, v21, v22, D, ref isect2_1, ref isect2_2);

            // A zero-length interval, with the touching case already handled above, is treated as
            // no intersection.
            if (EpsilonToZero(isect1_1 - isect1_2) == 0  || EpsilonToZero(isect2_1 - isect2_2) == 0)
            {
                return false;
            }

            // The two sorted intervals overlap, within epsilon, when the one that ends later
            // starts before the other one ends.
            if (isect1_2 < isect2_2)
            {
                return isect2_1 < isect1_2 + epsilon;
            }
            return isect2_2 + epsilon > isect1_1;
        }        
    }
}
