/*
 * Uploads a local file to the file service in zlib-compressed chunks and returns the stored file
 * id, or -1 on any failure. Upload checks the client, then opens and validates the file through
 * StreamFor. GetFileId then either replaces an existing record or creates a new one, and that call
 * also opens the server session that Append and Finished rely on. The file is read through a
 * compressing ZlibStream in chunks of up to 81920 bytes, each sent with Append, and Finished ends
 * the transfer. Errors go to the progress sink; with none given, NoFileProgress turns them into
 * exceptions.
 */
using System;
using System.IO;
using System.Linq;
using Ionic.Zlib;
using Infrastructure.Extensions;
using Languages;

namespace Frontend.Infrastructure.FileServices
{
    public class FileUploadManager : FileManager
    {
        private const int ChunkSize = 81920;
        /// <summary>
        /// Returned from Upload on every failure path; callers compare against it rather than
        /// against zero.
        /// </summary>
        private const int Error = -1;
        private readonly FileUploadService service;
        private readonly IFileProgress fileProgress;
        /// <summary>
        /// 15728640 is 15 × 1048576 bytes, the same 15 MB as the preferences default.
        /// </summary>
        private readonly long maxFileSize = 15728640;

        public FileUploadManager(IFileServicePreferences preferences, IFileProgress progress)
            : base(preferences)
        {
            var customFileSize = Preferences.FileMaxSizeInMegaByte;
            if (customFileSize > 0)
            {
                // A preference of 40 gives 41943040 bytes; the multiplication is done in long, so
                // it cannot overflow int.
                maxFileSize = 1048576L * customFileSize;
            }

            // For example, 3000 MB is 3145728000 bytes, above 2147483647, so it is clamped to
            // 2147483646. This keeps the later Convert.ToInt32 of an accepted file length from
            // overflowing.
            if (maxFileSize > int.MaxValue) // Upload service doesn't support > int.MaxValue bytes anyway
            {
                maxFileSize = int.MaxValue - 1;
            }

            service = new FileUploadService(Preferences.FileServiceUrl);
            fileProgress = progress ?? new NoFileProgress();
        }

        public int Upload(int originalId, string name, string fileTable, string filePath)
        {
            if (!service.Connected)
            {
                fileProgress.ShowError();
                return Error;
            }

            var uploadStream = StreamFor(filePath);

            if (uploadStream == null)
            {
                fileProgress.ShowError();
                return Error;
            }

            // The range is the uncompressed file length, while the loop below reports counts of
            // compressed bytes sent.
            fileProgress.SetProgressRange(Convert.ToInt32(uploadStream.Length));

            // The size sent to the server is the uncompressed length, even though the bytes sent
            // afterwards are compressed.
            var fileId = GetFileId(originalId, name, fileTable, uploadStream.Length);

            // GetFileId has already reported the reason, so only -1 is returned here.
            if (fileId <= 0)
                return Error;

            var buffer = new byte[ChunkSize];
            // Reading from a ZlibStream in Compress mode yields compressed bytes taken from the
            // file stream, so each buffer holds compressed data.
            var zipStream = new ZlibStream(uploadStream, CompressionMode.Compress) { FlushMode = FlushType.Sync };

            var bytesUploaded = 0;

            try
            {
                int numBytesRead;
                while ((numBytesRead = zipStream.Read(buffer, 0, ChunkSize)) > 0)
                {
                    // Take copies only the bytes actually read, so a final short chunk carries
                    // none of the buffer's leftover bytes from the previous round.
                    if (!service.Append(buffer.Take(numBytesRead).ToArray()))
                    {
                        fileProgress.ReportError(ExceptionMessageForFileTransfer(string.Empty));
                        return Error;
                    }

                    bytesUploaded += numBytesRead;
                    fileProgress.ProgressChanged(bytesUploaded);
                }
                
                // Finished must follow the last Append; anything other than the reply "ok" is
                // treated as a failed transfer.
                if (!service.Finished())
                {
                    fileProgress.ReportError(ExceptionMessageForFileTransfer(string.Empty));
                    return Error;
                }
            }
            catch (Exception exception)
            {
                fileProgress.ReportError(ExceptionMessageForFileTransfer(exception.Message));
                return Error;
            }

            try
            {
                // Closing the compressing stream happens only after the server reported success;
                // if closing throws, -1 is still returned.
                zipStream.Close();
            }
            catch (Exception exception)
            {
                fileProgress.ReportError(string.Format("{0}: {1} - {2}: {3}", Language.GetLang("LANG_ERROR_CLOSING_FILE"), filePath, Language.GetLang("LANG_DETAILS"), exception.Message));
                return Error;
            }

            return fileId;
        }

        private string ExceptionMessageForFileTransfer(string exceptionMessage)
        {
            return string.Format("{0} - {1}: {2}", Language.GetLang("LANG_ERROR_TRANSFERING_FILE"), Language.GetLang("LANG_DETAILS"), exceptionMessage);
        }

        private int GetFileId(int originalId, string fileName, string fileTable, long streamLength)
        {
            try
            {
                // A positive originalId overwrites that record; Replace's return value is not
                // checked, and the existing id is passed back.
                if (originalId > 0)
                {
                    service.Replace(originalId, Convert.ToInt32(streamLength), fileTable, Preferences.ServerName, Preferences.DatabaseName, Preferences.UserName, Preferences.Password);
                    return originalId;
                }

                // The id returned by create becomes the result; Upload treats zero or less as
                // failure.
                return service.Create(fileName, Convert.ToInt32(streamLength), fileTable, Preferences.ServerName, Preferences.DatabaseName, Preferences.UserName, Preferences.Password);
            }
            catch (TimeoutException)
            {
                fileProgress.ReportError(Language.GetLang("LANG_COULD_NOT_CONNECT_FOR_FILE_UPLOAD"));
                return Error;
            }
            catch (Exception exception)
            {
                fileProgress.ReportError(ExceptionMessageForFileTransfer(exception.Message));
                return Error;
            }
        }

        private Stream StreamFor(string filePath)
        {
            FileStream inputStream;

            try
            {
                inputStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            }
            catch (Exception exception)
            {
                fileProgress.ReportError(string.Format("{0}: {1} - {2}: {3}", Language.GetLang("LANG_UNABLE_TO_OPEN_FILE"), filePath, Language.GetLang("LANG_DETAILS"), exception.Message));
                return null;
            }

            // Empty files are rejected before any server call is made.
            if (inputStream.Length == 0)
            {
                var errorMsg = "{0}: '{1}'".FormatWith(Language.GetLang("LANG_EMPTY_FILE"), filePath);
                fileProgress.ReportError(errorMsg);
                return null;
            }

            // Files above the limit are rejected locally with the limit rendered by
            // GetFileSizeAsText.
            if (inputStream.Length > maxFileSize)
            {
                var errorMsg = Language.GetLang("LANG_MAX_FILE_SIZE_LIMIT_EXCEEDED", GetFileSizeAsText(maxFileSize));
                fileProgress.ReportError(errorMsg);
                return null;
            }

            return inputStream;
        }

        /// <summary>
        /// Divides by 1024 while the value is at least 1024, stopping at GB. For example, 15728640
        /// goes through 15360 KB to "15 MB", and 1536 gives "1.5 KB".
        /// </summary>
        private string GetFileSizeAsText(long size)
        {
            string[] sizes = { "B", "KB", "MB", "GB" };
            double len = Convert.ToDouble(size);
            var order = 0;
            while (len >= 1024 && order + 1 < sizes.Length)
            {
                order++;
                len = len / 1024;
            }

            return string.Format("{0:0.##} {1}", len, sizes[order]);
        }
    }
}
