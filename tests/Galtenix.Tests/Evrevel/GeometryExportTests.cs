using System;
using System.IO;
using Evrevel.Enterprise.Manager.Geometry;
using X3DSharp;
using Xunit;

namespace Galtenix.Tests.Evrevel
{
    // Job E1, geometry step (025): triangle sets go into the binary geometry buffers that the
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
            Assert.Equal(2 * 8 * 3 * 4, new FileInfo(Path.Combine(dir, "coordinates.1.dat")).Length);
            Assert.Equal(2 * 36 * 4, new FileInfo(Path.Combine(dir, "indexes.1.dat")).Length);

            using (var r = new BinaryReader(File.OpenRead(Path.Combine(dir, "descriptors.dat"))))
            {
                Assert.Equal(64, r.BaseStream.Length);
                r.BaseStream.Seek(32, SeekOrigin.Begin);
                Assert.Equal(2u, r.ReadUInt32());
                Assert.Equal(6u, r.ReadUInt32());
                Assert.Equal(new[] { 3f, 3f, 3f, 2f, 2f, 2f }, new[] { r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle() });
            }
        }
    }
}
