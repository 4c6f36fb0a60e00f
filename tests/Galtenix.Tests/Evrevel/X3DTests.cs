/*
 * Checks the X3D geometry classes and maths helpers on small hand-built shapes, mostly the cube
 * below: signed volume, point containment and text output, point merging, segment and distance
 * tests against a triangle, matrix building and bounding boxes.
 */
using System;
using X3DSharp;
using Xunit;

namespace Galtenix.Tests.Evrevel
{
    // The X3D geometry model and its maths (065).
    public class X3DTests
    {
        // Unit cube 0..1, triangles wound counter-clockwise seen from outside.
        internal static IndexedTriangleSet Cube(float offset = 0, float size = 1)
        {
            // Bit 0 of the vertex number selects x, bit 1 y and bit 2 z. Vertex 6 (binary 110) is
            // (offset, offset + size, offset + size), and Cube(1, 2) spans 1..3 on every axis.
            var c = new Coordinate();
            for (int i = 0; i < 8; i++)
                c.Point.Add(new Vec3f(offset + size * (i & 1), offset + size * ((i >> 1) & 1), offset + size * ((i >> 2) & 1)));
            var its = new IndexedTriangleSet { Coord = c };
            its.Normal = new Normal();
            // Two triangles per face give 36 indices, the count the geometry export sizes are
            // based on.
            int[] idx =
            {
                0, 2, 1, 1, 2, 3,   // z = 0
                4, 5, 6, 5, 7, 6,   // z = 1
                0, 1, 4, 1, 5, 4,   // y = 0
                2, 6, 3, 3, 6, 7,   // y = 1
                0, 4, 2, 2, 4, 6,   // x = 0
                1, 3, 5, 3, 7, 5    // x = 1
            };
            its.Index.AddRange(idx);
            return its;
        }

        [Fact]
        public void A_cube_shape_has_its_volume_contains_its_centre_and_prints_as_a_DEF_shape()
        {
            var cube = Cube();
            var face = new IndexedFaceSet { Coord = new Coordinate() };
            ((Coordinate)face.Coord).Point.AddRange(new[] { new Vec3f(0, 0, 0), new Vec3f(1.5f, 0, 0), new Vec3f(0, 1, 0) });
            face.Index.AddRange(new[] { 0, 1, 2, -1 });
            var shape = new Shape { DefName = "Box", Geometry = face };

            // The unit cube's volume is 1. A point inside it is found, and one past x = 1 is not.
            Assert.Equal(1f, cube.Volume, 4);
            Assert.True(MathRoutines.PointInsideVolume(new Vec3f(0.3f, 0.6f, 0.4f), cube, cube, 0.001f));
            Assert.False(MathRoutines.PointInsideVolume(new Vec3f(1.3f, 0.6f, 0.4f), cube, cube, 0.001f));
            string text = shape.ToString();
            // Nodes are written nested, with tabs and "\n" line ends and floats without trailing
            // zeros. There is no appearance block until one is set.
            Assert.StartsWith("DEF Box Shape {\n\tgeometry IndexedFaceSet {\n\tcoord Coordinate {\n\tpoint [0 0 0, 1.5 0 0, 0 1 0]\n}", text);
            Assert.Contains("\tcoordIndex [0, 1, 2, -1]\n", text);
            Assert.DoesNotContain("appearance", text);

            shape.Appearance = new Appearance { Material = new Material { DiffuseColor = new Color(1, 0.5f, 0) } };
            Assert.Contains("\tappearance Appearance {\n\tmaterial Material {\n\tdiffuseColor 1 0.5 0\n}", shape.ToString());
        }

        [Fact]
        public void Volume_is_negative_for_inward_winding_and_scales_with_the_cube()
        {
            var inward = Cube();
            // Swapping the last two indices of each triangle reverses its winding, which flips the
            // volume's sign to -1.
            for (int i = 0; i < inward.Index.Count; i += 3)
            {
                int t = inward.Index[i + 1];
                inward.Index[i + 1] = inward.Index[i + 2];
                inward.Index[i + 2] = t;
            }

            Assert.Equal(-1f, inward.CalculateVolume(), 4);
            // The offset doesn't change the volume: 2 × 2 × 2 = 8.
            Assert.Equal(8f, Cube(5, 2).CalculateVolume(), 3);
        }

        [Fact]
        public void Optimize_merges_repeated_points_and_keeps_face_separators()
        {
            var coord = new Coordinate();
            coord.Point.Add(new Vec3f(0, 0, 0));
            coord.Point.Add(new Vec3f(1, 0, 0));
            coord.Point.Add(new Vec3f(0, 0, 0));
            coord.Point.Add(new Vec3f(0, 1, 0));
            var ifs = new IndexedFaceSet { Coord = coord };
            ifs.Index.AddRange(new[] { 0, 1, 3, -1, 2, 3, 1, 9, -1 });

            // Points 0 and 2 are equal, so 2 merges into 0 and the old point 3 becomes 2. The
            // out-of-range 9 is dropped and the separators stay: 0,1,3,-1 becomes 0,1,2,-1, and
            // 2,3,1,9,-1 becomes 0,2,1,-1.
            ifs.Optimize();

            Assert.Equal(3, coord.Point.Count);
            Assert.Equal(new[] { 0, 1, 2, -1, 0, 2, 1, -1 }, ifs.Index.ToArray());
        }

        [Fact]
        public void Segment_crossing_a_triangle_counts_only_through_its_interior()
        {
            var t0 = new Vec3f(0, 0, 0);
            var t1 = new Vec3f(2, 0, 0);
            var t2 = new Vec3f(0, 2, 0);

            // The segment from z = -1 to 1 crosses z = 0 at (0.5, 0.5), inside the triangle.
            Assert.True(CommonMathRoutines.SegmentIntersectTriangle(new Vec3f(0.5f, 0.5f, -1), new Vec3f(0.5f, 0.5f, 1), t0, t1, t2, 0.001f));
            // through an edge, beside the triangle, and ending in its plane
            Assert.False(CommonMathRoutines.SegmentIntersectTriangle(new Vec3f(1, 0, -1), new Vec3f(1, 0, 1), t0, t1, t2, 0.001f));
            Assert.False(CommonMathRoutines.SegmentIntersectTriangle(new Vec3f(3, 3, -1), new Vec3f(3, 3, 1), t0, t1, t2, 0.001f));
            Assert.False(CommonMathRoutines.SegmentIntersectTriangle(new Vec3f(0.5f, 0.5f, -1), new Vec3f(0.5f, 0.5f, 0), t0, t1, t2, 0.001f));

            var cross = new Vec3f();
            // The ref overload also returns the crossing point, where the segment meets z = 0.
            Assert.True(CommonMathRoutines.SegmentIntersectTriangle(new Vec3f(0.5f, 0.25f, -1), new Vec3f(0.5f, 0.25f, 3), t0, t1, t2, 0.001f, ref cross));
            Assert.Equal(0.5f, cross.X, 4);
            Assert.Equal(0.25f, cross.Y, 4);
            Assert.Equal(0f, cross.Z, 4);
        }

        [Fact]
        public void Distance_to_a_triangle_is_perpendicular_above_it_and_to_the_nearest_edge_beside_it()
        {
            var t0 = new Vec3f(0, 0, 0);
            var t1 = new Vec3f(2, 0, 0);
            var t2 = new Vec3f(0, 2, 0);

            // Above the interior, the distance is the height, 3. In the plane and inside, it is 0.
            // From (1, -1, 0), the nearest point is (1, 0, 0) on the edge along x, 1 away.
            Assert.Equal(3f, CommonMathRoutines.DistanceToTriangle(new Vec3f(0.5f, 0.5f, 3), t0, t1, t2), 4);
            Assert.Equal(0f, CommonMathRoutines.DistanceToTriangle(new Vec3f(0.5f, 0.5f, 0), t0, t1, t2), 4);
            Assert.Equal(1f, CommonMathRoutines.DistanceToTriangle(new Vec3f(1, -1, 0), t0, t1, t2), 4);
        }

        [Fact]
        public void Matrix4d_prerotation_and_pretranslation_build_a_row_vector_transform()
        {
            var m = new Matrix4d();
            m.PreTranslate(1, 2, 3);
            // The translation lands in the last row, elements 12 to 14, so points are transformed
            // as row vectors.
            Assert.Equal(new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 1, 2, 3, 1 }, m.Get());

            var r = new Matrix4d();
            // A quarter turn about z gives 0 on the diagonal and an off-diagonal pair of ±1 with
            // opposite signs. The test checks only the magnitude, not which sign is where.
            r.PreRotate(0, 0, 2, Math.PI / 2);   // the axis need not be unit length
            Assert.Equal(0, r.Get(0, 0), 9);
            Assert.Equal(1, Math.Abs(r.Get(0, 1)), 9);
            Assert.Equal(-r.Get(0, 1), r.Get(1, 0), 9);
            Assert.Equal(1, r.Get(2, 2), 9);

            var unchanged = new Matrix4d();
            unchanged.PreRotate(0, 0, 0, 1);     // a zero axis has no direction
            Assert.Equal(new Matrix4d().Get(), unchanged.Get());
        }

        [Fact]
        public void Bounding_box_of_a_set_gives_centre_and_size_and_a_point_near_a_face_is_outside()
        {
            // Cube(1, 2) spans 1..3, so each dimension is 2.
            var box = Cube(1, 2).GetBoundingBox();

            Assert.Equal(2f, box.XDim, 4);
            Assert.Equal(1f, box.MinX, 4);
            Assert.Equal(3f, box.MaxZ, 4);
            // The tolerance shrinks the box. 2.85 is 0.15 inside the face at x = 3 and counts,
            // while 2.95 is within 0.1 of it and doesn't.
            Assert.True(box.Overlaps(new Vec3f(2.85f, 2, 2), 0.1f));
            Assert.False(box.Overlaps(new Vec3f(2.95f, 2, 2), 0.1f));
            Assert.False(box.Overlaps(new Vec3f(3.5f, 2, 2), 0.1f));
        }

        [Fact]
        public void A_box_inside_another_overlaps_by_its_own_size_and_a_2D_test_uses_the_axes_asked_for()
        {
            var outer = Cube(0, 4).GetBoundingBox();

            // The box 1..2 lies wholly inside 0..4, so the overlap equals its own volume, 1.
            Assert.Equal(1f, outer.Overlap(Cube(1, 1).GetBoundingBox()), 4);
            Assert.True(outer.Overlaps2D(new Vec3f(2, 9, 2), 0.1f, 0, 2));   // the XZ plane: Y plays no part
            // Here z = 9 lies outside 0..4 on the second axis asked for.
            Assert.False(outer.Overlaps2D(new Vec3f(2, 2, 9), 0.1f, 0, 2));
        }

        [Fact]
        public void Distance_to_a_tilted_triangle_is_perpendicular_from_below_and_zero_on_a_45_degree_one()
        {
            var t0 = new Vec3f(0, 0, 0);
            var t1 = new Vec3f(2, 0, 0);
            var t2 = new Vec3f(0, 2, 1);
            // The triangle lies in the plane z = y / 2, and (0.5, 0.5, 0.25) is inside it.
            // Stepping 2 along the negative unit normal puts the point exactly 2 away, on the
            // other side.
            var n = Vec3f.Cross(t1 - t0, t2 - t0);
            n.Normalize();
            Assert.Equal(2f, CommonMathRoutines.DistanceToTriangle(new Vec3f(0.5f, 0.5f, 0.25f) - n * 2, t0, t1, t2), 3);

            // a plane at 45 degrees between X and Y
            Assert.Equal(0f, CommonMathRoutines.DistanceToTriangle(new Vec3f(0.5f, 0.5f, 0.5f), t0, new Vec3f(0, 0, 2), new Vec3f(2, 2, 0)), 3);
        }
    }
}
