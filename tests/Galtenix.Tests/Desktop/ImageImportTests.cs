/*
 * Tests the image folder service and the file name service on a fresh temp directory with a sub
 * folder. The constructor creates that directory and Dispose deletes it recursively, so each test
 * starts with an empty directory. The first test writes empty files and reads them back. The
 * second test only parses paths, so it needs no files.
 */
using System;
using System.IO;
using System.Linq;
using Desktop.Common.Images.Services;
using Xunit;

namespace Galtenix.Tests.Desktop
{
    /// <summary>Images on rooms, items and occurrences: the folder import of 007's image services.</summary>
    public class ImageImportTests : IDisposable
    {
        /// <summary>
        /// The GUID in the name keeps test instances from sharing a folder.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "image-import-" + Guid.NewGuid().ToString("N"));

        public ImageImportTests() => Directory.CreateDirectory(Path.Combine(dir, "sub"));

        public void Dispose() => Directory.Delete(dir, true);

        [Fact]
        public void Folder_import_finds_images_and_names_them_by_identifier_and_run_number()
        {
            foreach (var name in new[] { "R101_1.JPG", "R102_2.png", "notes.txt", Path.Combine("sub", "R103_1.tif") })
                File.WriteAllText(Path.Combine(dir, name), "");
            var folders = new ImageFolderService();
            var names = new ImageFileNamesService();

            var top = folders.ReadFolder(dir);
            // Passing true also descends into sub, which adds R103_1.tif and brings the count to 3
            // files.
            var all = folders.ReadFolder(dir, true);

            // Without the flag, ReadFolder stays in the top folder and skips notes.txt. Both an
            // upper-case JPG and a lower-case png extension are accepted.
            Assert.Equal(new[] { "R101_1.JPG", "R102_2.png" }, top.Select(Path.GetFileName).OrderBy(n => n));
            Assert.Equal(3, all.Count);
            // Splitting R101_1 at the underscore gives the identifier R101 and the run number 1,
            // with no error.
            var result = names.GetIdFromFilename(top.Single(p => p.EndsWith(".JPG")), "_");
            Assert.Equal(("R101", "1", null), (result.Identifier, result.RunNo, result.Error));
        }

        [Fact]
        public void A_name_that_does_not_split_in_two_gives_an_error_and_no_identifier()
        {
            var names = new ImageFileNamesService();

            // With no separator argument, the whole file name, without its folder and extension,
            // becomes the identifier.
            Assert.Equal("R1_2_3", names.GetIdFromFilename(Path.Combine("img", "R1_2_3.jpg")).Identifier);
            foreach (var path in new[] { "R1.jpg", "R1_2_3.jpg" })
            {
                // With the underscore, R1 splits into one part and R1_2_3 into three. Both
                // therefore fail, leaving no identifier and the language key as the error.
                var result = names.GetIdFromFilename(path, "_");
                Assert.Null(result.Identifier);
                Assert.Equal("LANG_COULD_NOT_EXTRACT_ID_FROM_FILENAME", result.Error);
            }
        }
    }
}
