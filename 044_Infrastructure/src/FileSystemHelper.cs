using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.AccessControl;

namespace Infrastructure
{
    public static class FileSystemHelper
    {
        /// <summary>
        /// Ordered from bytes upward; FormatByteSize casts a count of divisions by 1024 into this
        /// enum.
        /// </summary>
        public enum FileSizeUnit
        {
            B,
            KB,
            MB,
            GB,
            TB,
            PB
        }

        #region  Class Methods

        /// <summary>
        /// Alternative method for the GetTempFileName Win API, that get the temp path before getting a temp file name
        /// </summary>
        /// <param name="extension">The extension of the temp file (excluding the dot)</param>
        public static string GetTempFileName(string extension)
        {
            // The extension must be given without the dot, since one is added here.
            return Path.Combine(GetdPrisatraTempPath(), Guid.NewGuid().ToString() + "." + extension);
        }

        public static string TempFile(string baseName, string extension)
        {
            // "N" gives the guid as 32 hex digits without dashes, for example
            // report_3f2a...c1.pdf.
            string filename = string.Format("{0}_{1:N}.{2}", baseName, Guid.NewGuid(), extension);
            return Path.Combine(GetdPrisatraTempPath(), filename);
        }

        /// <summary>
        /// Gets the galteNix temp path, and creates it if it doesn't exist.
        /// </summary>
        public static string GetdPrisatraTempPath()
        {
            // Creates the folder on every call if missing; CreateDirectory also builds missing
            // parent folders.
            string tmpPath = Path.Combine(Path.GetTempPath(), "galtenix");
            if (!Directory.Exists(tmpPath))
                Directory.CreateDirectory(tmpPath);

            return tmpPath;
        }

        /// <summary>
        /// Try delete a file, catching exception that the file may be is used.
        /// </summary>
        /// <param name="fullPath">File to delete with path and extension.</param>
        /// <returns>True if file has been deleted.</returns>
        public static bool TryDelete(string fullPath)
        {
            // Null or empty counts as a failure, but a path that does not exist counts as deleted.
            if (string.IsNullOrEmpty(fullPath))
                return false;

            try
            {
                if (File.Exists(fullPath))
                    File.Delete(fullPath);

                return true;
            }
            catch (IOException)
            {
                // can fail if file is used
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>
        /// Try to get the file size.
        /// </summary>
        /// <param name="fullPath">File to get file size for with path and extension.</param>
        /// <returns>The file size or null if the file isn't found or we don't get access.</returns>
        public static long? TryGetFileSize(string fullPath)
        {
            long? fileSize = null;
            try
            {
                // Returns null for null, empty or missing paths as well as for access errors.
                if (!string.IsNullOrEmpty(fullPath) && File.Exists(fullPath))
                    fileSize = new FileInfo(fullPath).Length;
            }
            catch (IOException)
            {
                // can fail if path isn't there or not accessible
            }
            catch (UnauthorizedAccessException)
            {
            }

            return fileSize;
        }

        /// <summary>
        /// Create a directory if the directory does not already exist.
        /// </summary>
        /// <param name="path">Path to the directory that should be created.</param>
        /// <returns>True if the directory either was created or existed.</returns>
        public static bool ForceDirectory(string path)
        {
            // Returns false on I/O or access errors; other exceptions, such as a malformed path,
            // still propagate.
            try
            {
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);

                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>
        /// Check if a file already exists on disk and if this is the case add an index to create a unique file name.
        /// </summary>
        /// <param name="baseFileAndPath">Suggested filename including path and extension.</param>
        /// <returns>A file name not yet used on the disk.</returns>
        public static string MakeUniqueFileName(string baseFileAndPath)
        {
            if (!File.Exists(baseFileAndPath))
                return baseFileAndPath;

            string dir = Path.GetDirectoryName(baseFileAndPath);
            string newFileName = Path.GetFileNameWithoutExtension(baseFileAndPath);
            string extension = Path.GetExtension(baseFileAndPath);
            // Tries "name (1).ext" up to "name (99).ext" in the same folder.
            for (int i = 1; i < 100; i++)
            {
                string newFileAndPath = Path.Combine(dir, string.Format("{0} ({1})", newFileName, i));
                newFileAndPath += extension;

                if (!File.Exists(newFileAndPath))
                    return newFileAndPath;
            }

            // After 99 tries, the current tick count is used as the index, which is not checked
            // against the disk.
            return Path.Combine(dir, string.Format("{0} ({1}){2}", newFileName, DateTime.Now.Ticks, extension));
        }

        /// <summary>
        /// Force delete a directory and all subdirectories and files.
        /// </summary>
        /// <param name="path">The full name of the directory to be deleted.</param>
        /// <returns>True if the directory was deleted.</returns>
        public static bool ForceDeleteDirectory(string path)
        {
            try
            {
                // Attributes are cleared on the folder and everything below it, because
                // Delete(true) fails on read-only entries.
                DirectoryInfo directory = new DirectoryInfo(path) { Attributes = FileAttributes.Normal };

                // Remove ReadOnly attribute of all files in the folder
                foreach (FileSystemInfo info in directory.GetFileSystemInfos("*", SearchOption.AllDirectories))
                    info.Attributes = FileAttributes.Normal;

                // delete now
                directory.Delete(true);
                return true;
            }
            catch (Exception)
            {
                // Any failure, including a missing folder, gives false, and the attributes already
                // cleared stay cleared.
                return false;
            }
        }

        /// <summary>
        /// Get the size of a folder in bytes.
        /// </summary>
        /// <param name="directory">The folder to get size for.</param>
        /// <returns>The size in bytes.</returns>
        public static double GetDirectorySize(string directory)
        {
            // Recurses into each subfolder, so deep trees give deep recursion and any access error
            // propagates.
            double size = Directory.GetDirectories(directory)
                                   .Sum(dir => GetDirectorySize(dir));
            return new DirectoryInfo(directory).GetFiles()
                                               .Aggregate(size, (current, file) => current + file.Length);
        }

        /// <summary>
        /// Format a file size in bytes to the nearest unit for readability.
        /// </summary>
        /// <param name="fileSize">File size in bytes.</param>
        /// <returns>The formatted size.</returns>
        public static string FormatByteSize(double fileSize)
        {
            int i = 0;
            // Divides by 1024 at most five times, so the largest unit is PB; 1536 gives "1.5 KB".
            for (; fileSize >= 1024d; i++, fileSize /= 1024d)
            {
                if (i >= 5)
                    break;
            }

            return string.Format("{0:0.##} {1}", fileSize, (FileSizeUnit)i);
        }

        /// <summary>
        /// Replaces all invalid chars for a file name (e.g. <![CDATA[ <>:"/\|?* ]]>) with an empty string.
        /// </summary>
        /// <param name="fileName">Existing file name.</param>
        /// <returns>A copy of the filename without chars not allowed for file systems.</returns>
        public static string GetValidFileName(string fileName)
        {
            // Only file name characters are removed, so a full path loses its separators too.
            char[] invalidCharacters = Path.GetInvalidFileNameChars();
            foreach (char invalidCharacter in invalidCharacters)
            {
                fileName = fileName.Replace(invalidCharacter.ToString(CultureInfo.InvariantCulture),
                                            string.Empty);
            }

            return fileName;
        }



        #endregion
    }
}
