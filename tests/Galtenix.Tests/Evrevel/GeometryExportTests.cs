/*
 * Writes triangle and face sets through GeometryExporter, then reads the buffer files back to
 * check their byte layout. Each export returns the next id, starting at 1. CloseFiles must run
 * before the files are measured.
 */
using System;
using System.IO;
using Evrevel.Enterprise.Manager.Geometry;
using X3DSharp;
using Xunit;

namespace Galtenix.Tests.Evrevel
{
    // The converter's geometry step (025): triangle sets go into the binary geometry buffers that the
    // viewer reads - one descriptor (id, product, bounding box) per geometry and its coordinates
    // and indices appended to the buffer files.
    public class GeometryExportTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "evrevel-geo-" + Guid.NewGuid().ToString("N"));

        public GeometryExportTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            try { Directory.Delete(dir, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }

        [Fact]
        public void Exported_sets_get_running_ids_and_descriptors_with_product_and_bounding_box()
        {
            var exporter = new GeometryExporter(dir);
            int first = exporter.ExportToBuffer(X3DTests.Cube(), 5);
            int second = exporter.ExportToBuffer(X3DTests.Cube(2, 2), 6);
            exporter.CloseFiles();

            Assert.Equal(1, first);
            Assert.Equal(2, second);
            // Each cube adds 8 points of three 4-byte floats and 36 four-byte indices: 2 × 8 × 3 ×
            // 4 = 192 bytes and 2 × 36 × 4 = 288 bytes.
            Assert.Equal(2 * 8 * 3 * 4, new FileInfo(Path.Combine(dir, "coordinates.1.dat")).Length);
            Assert.Equal(2 * 36 * 4, new FileInfo(Path.Combine(dir, "indexes.1.dat")).Length);

            using (var r = new BinaryReader(File.OpenRead(Path.Combine(dir, "descriptors.dat"))))
            {
                // A descriptor is 32 bytes (id, product and six floats), so the second starts at
                // 32. Cube(2, 2) spans 2..4, giving centre 3, 3, 3 and size 2, 2, 2.
                Assert.Equal(64, r.BaseStream.Length);
                r.BaseStream.Seek(32, SeekOrigin.Begin);
                Assert.Equal(2u, r.ReadUInt32());
                Assert.Equal(6u, r.ReadUInt32());
                Assert.Equal(new[] { 3f, 3f, 3f, 2f, 2f, 2f }, new[] { r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle() });
            }
        }

        [Fact]
        public void Each_placed_copy_of_a_template_points_at_its_own_matrix()
        {
            var exporter = new GeometryExporter(dir);
            var template = new IndexedFaceSet { Coord = X3DTests.Cube().Coord, Normal = new Normal() };
            template.Index.AddRange(new[] { 0, 1, 3, 2, -1 });
            // The template carries its own points and one quad face. The two later sets have no
            // points, only a matrix, yet each still gets the next id.
            Assert.Equal(1, exporter.ExportToBufferExt(template, 5, 7));
            Assert.Equal(2, exporter.ExportToBufferExt(new IndexedFaceSet { Coord = new Coordinate(), TransformationMatrix = new Matrix4f() }, 5, 7));
            Assert.Equal(3, exporter.ExportToBufferExt(new IndexedFaceSet { Coord = new Coordinate(), TransformationMatrix = new Matrix4f() }, 5, 7));
            exporter.CloseFiles();

            // Only the two placed copies write a matrix of 16 four-byte floats. So the first
            // copy's matrix block reads offset 0, size 64, and the second's reads offset 64, size
            // 64.
            Assert.Equal(2 * 16 * 4, new FileInfo(Path.Combine(dir, "matrices.1.dat")).Length);
            using (var r = new BinaryReader(File.OpenRead(Path.Combine(dir, "headers.1.dat"))))
            {
                // A header is 57 bytes: the node type, six blocks (buffer, offset, size) and two flags; the matrix block is the last.
                r.BaseStream.Seek(57 + 47, SeekOrigin.Begin);
                Assert.Equal(new[] { 0u, 64u }, new[] { r.ReadUInt32(), r.ReadUInt32() });
                r.BaseStream.Seek(2 * 57 + 47, SeekOrigin.Begin);
                Assert.Equal(new[] { 64u, 64u }, new[] { r.ReadUInt32(), r.ReadUInt32() });
            }
        }
    }
}
