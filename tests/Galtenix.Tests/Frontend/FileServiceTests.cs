/*
 * Runs the file-service managers against a local server object that holds files by id in Files and
 * records each call it receives in Calls. Preferences supply the server address, the size limit
 * and the database login, and the delete call passes that login on to the server. Progress
 * collects every error the upload and download managers report, so the tests can count them. The
 * tests check that deletion works, that bad uploads are refused locally, that managers need an
 * address, and that an unreachable server is reported without leaving files behind.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Frontend.Infrastructure.FileServices;
using Xunit;

namespace Galtenix.Tests.Frontend
{
    // The file-service client (FileUpload/Download/DeleteManager over the WCF proxies).
    public class FileServiceTests
    {
        /// <summary>
        /// The login values are fixed. FileServiceUrl and FileMaxSizeInMegaByte are set per test;
        /// left unset they stay null and 0, which the constructor test relies on.
        /// </summary>
        private sealed class Preferences : IFileServicePreferences
        {
            public string ServerName => "pg-host";
            public string DatabaseName => "galtenix";
            public string UserName => "anna";
            public string Password => "0c9669ec677a29edba9daea8a68227df";
            public string FileServiceUrl { get; set; }
            public int FileMaxSizeInMegaByte { get; set; }
        }

        /// <summary>
        /// Each error becomes one string. ShowError adds only the marker "shown", so a count can
        /// leave it out. Progress calls are ignored.
        /// </summary>
        private sealed class Progress : IFileProgress
        {
            public readonly List<string> Errors = new List<string>();
            public void ShowError() => Errors.Add("shown");
            public void ReportError(string message, string details) => Errors.Add(message + " | " + details);
            public void ReportError(string message) => Errors.Add(message);
            public void ProgressChanged(int progress) { }
            public void SetProgressRange(int range) { }
        }

        private static string TempFile(byte[] content)
        {
            // The GUID in the name keeps tests that run at the same time from writing the same
            // file.
            var path = Path.Combine(Path.GetTempPath(), "galtenix-fs-" + Guid.NewGuid() + ".bin");
            File.WriteAllBytes(path, content);
            return path;
        }

        [Fact]
        public void A_stored_file_is_deleted_on_the_server_with_the_users_credentials()
        {
            using (var server = new FileServerStandIn())
            {
                server.Files[7] = new byte[] { 1, 2 };
                var manager = new FileDeleteManager(new Preferences { FileServiceUrl = server.Url });

                // The recorded call lists the id, the type and the four login values from
                // Preferences in that order. A second delete of the same id returns false because
                // the server no longer holds it.
                Assert.True(manager.Delete(7, "document"));
                Assert.False(server.Files.ContainsKey(7));
                Assert.Equal("delete 7,document,pg-host,galtenix,anna,0c9669ec677a29edba9daea8a68227df", server.Calls[0]);
                Assert.False(manager.Delete(7, "document"));
            }
        }

        [Fact]
        public void Empty_oversized_or_unreadable_files_are_refused_before_the_server_is_called()
        {
            using (var server = new FileServerStandIn())
            {
                var progress = new Progress();
                var manager = new FileUploadManager(new Preferences { FileServiceUrl = server.Url, FileMaxSizeInMegaByte = 1 }, progress);

                Assert.Equal(-1, manager.Upload(0, "empty.pdf", "document", TempFile(new byte[0])));
                // With a 1 MB limit, 1048577 bytes is one byte over 1024 × 1024 = 1048576, so the
                // file is refused. The empty file is refused as well.
                Assert.Equal(-1, manager.Upload(0, "big.pdf", "document", TempFile(new byte[1048577])));
                Assert.Equal(-1, manager.Upload(0, "missing.pdf", "document", "/nonexistent/missing.pdf"));
                // Entries equal to "shown" are filtered out, so exactly one reported error per
                // refused file remains.
                Assert.Equal(3, progress.Errors.FindAll(e => e != "shown").Count);
                Assert.Empty(server.Calls);
            }
        }

        [Fact]
        public void Without_a_server_address_no_manager_is_made_and_an_unreachable_server_is_reported()
        {
            // A null address (the default Preferences) and an empty one both throw
            // ArgumentNullException in the constructor, before any call is made.
            Assert.Throws<ArgumentNullException>(() => new FileUploadManager(new Preferences(), null));
            Assert.Throws<ArgumentNullException>(() => new FileDeleteManager(new Preferences { FileServiceUrl = "" }));

            var progress = new Progress();
            // No file service answers at this loopback address, so both calls below fail to
            // connect.
            var preferences = new Preferences { FileServiceUrl = "http://127.0.0.1:9/services" };
            Assert.Equal(-1, new FileUploadManager(preferences, progress).Upload(0, "a.txt", "document", TempFile(new byte[] { 1 })));
            Assert.Single(progress.Errors);

            // The GUID-named folder does not exist, and the check below shows that a failed
            // download creates neither the folder's file nor a partial copy.
            var target = Path.Combine(Path.GetTempPath(), "galtenix-fs-" + Guid.NewGuid(), "a.txt");
            Assert.False(new FileDownloadManager(preferences, progress).Download(3, "document", target));
            // The download failure adds exactly one error to the one left by the upload.
            Assert.Equal(2, progress.Errors.Count);
            Assert.False(File.Exists(target));
        }
    }
}
