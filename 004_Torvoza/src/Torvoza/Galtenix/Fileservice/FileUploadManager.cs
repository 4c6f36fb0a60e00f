/*
 * Uploads a local file to the file service as zlib-compressed 4096-byte chunks and returns the
 * file's server id, or -1 on failure. The constructor sets the size limit from a project
 * preference. Upload then opens and validates the file through StreamFor and gets an id from
 * GetFileId, either by replacing an existing record or by creating a new one. It appends
 * compressed chunks until the source runs out, then calls Finished. Most failure paths report a
 * localized message to the progress sink before returning -1.
 */
using System;
using System.IO;
using System.Linq;
using Ionic.Zlib;
using PGK.Extensions;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Fileservice
{
    public class FileUploadManager : FileManager
    {
        private const int Error = -1;
        private const int ChunkSize = 4096;
        private readonly FileUploadService service;
        /// <summary>
        /// Defaults to 15 MiB (15728640 bytes) unless the constructor overrides it.
        /// </summary>
        private readonly long maxFileSize = 15L * 1024 * 1024;
        private readonly IFileProgress fileProgress;

        public FileUploadManager(IProject project, IFileProgress progress)
            : base(project)
        {

            int fileSizeMb;
            var sizeMbString = project.GetPreferenceValue("file-service-max-size-mb");
            var parsed = int.TryParse(sizeMbString, out fileSizeMb);


            // Only a positive integer preference replaces the default: "20" gives 20971520 bytes,
            // while "0", "-5" or text keep 15 MiB. The cast to long comes before the multiply, so
            // values such as 4096 do not overflow int.
            if (parsed && fileSizeMb > 0)
            {
                this.maxFileSize = (long)fileSizeMb * 1024 * 1024;
            }


            service = new FileUploadService(FileServiceUrl);
            fileProgress = progress ?? new NoFileProgress();
        }

        public int Upload(int originalId, string name, string fileTable, string filePath)
        {
            if (!service.Connected)
                return Error;

            var stream = StreamFor(filePath);
            if (stream == null)
                return Error;

            // The progress range is the uncompressed file length and is set before the id is
            // requested.
            fileProgress.SetProgressRange(Convert.ToInt32(stream.Length));

            var id = this.GetFileId(originalId, name, fileTable, stream.Length);
            // Both a caught error (-1) and a non-positive id returned by Create stop the upload
            // here.
            if (id <= 0)
                return Error;

            var chunk = new byte[ChunkSize];
            // Reading from this compress-mode wrapper yields the file's bytes in compressed form.
            var zlib = new ZlibStream(stream, CompressionMode.Compress) { FlushMode = FlushType.Finish };

            var total = 0;
            int read;
            try
            {
                while ((read = zlib.Read(chunk, 0, ChunkSize)) > 0)
                {
                    // Only the bytes just read are sent, because the last chunk is usually shorter
                    // than ChunkSize and the buffer still holds stale bytes past it.
                    if (!service.Append(chunk.Take(read).ToArray()))
                    {
                        fileProgress.ReportError(ExceptionMessageForFileTransfer(string.Empty));
                        return Error;
                    }
                    total += read;
                    // total counts compressed bytes sent, reported against the range set from the
                    // uncompressed length.
                    fileProgress.ProgressChanged(total);
                }

                // Finished runs only after every compressed chunk has been appended; a false
                // result is reported like a failed append.
                if (!service.Finished())
                {
                    fileProgress.ReportError(ExceptionMessageForFileTransfer(string.Empty));
                    return Error;
                }
            }
            catch (Exception ex)
            {
                fileProgress.ReportError(ExceptionMessageForFileTransfer(ex.Message));
                return Error;
            }

            try
            {
                // Closing happens only after a successful transfer. An error while closing still
                // makes the upload return -1, even though the data was already sent.
                zlib.Close();
                stream.Close();
            }
            catch (Exception ex)
            {
                fileProgress.ReportError("{0}: {1} - {2}: {3}".FormatWith
                    (Language.Language.GetLang("LANG_ERROR_CLOSING_FILE"), filePath, Language.Language.GetLang("LANG_DETAILS"), ex.Message));
                return Error;
            }

            return id;
        }

        private string ExceptionMessageForFileTransfer(string exceptionMessage)
        {
            return "{0} - {1}: {2}".FormatWith(Language.Language.GetLang("LANG_ERROR_TRANSFERING_FILE"), Language.Language.GetLang("LANG_DETAILS"), exceptionMessage);
        }

        private int GetFileId(int originalId, string fileName, string fileTable, long streamLength)
        {
            try
            {
                // A positive originalId replaces that file and is returned unchanged; otherwise
                // Create supplies the new id. Both calls pass the uncompressed length.
                if (originalId > 0)
                {
                    service.Replace(originalId, Convert.ToInt32(streamLength), fileTable, Host, DB, Username, Password);
                    return originalId;
                }
                else
                {
                    return service.Create(fileName, Convert.ToInt32(streamLength), fileTable, Host, DB, Username, Password);
                }
            }
            catch (TimeoutException)
            {
                fileProgress.ReportError(Language.Language.GetLang("LANG_COULD_NOT_CONNECT_FOR_FILE_UPLOAD"));
                return Error;
            }
            catch (Exception ex)
            {
                fileProgress.ReportError(ExceptionMessageForFileTransfer(ex.Message));
                return Error;
            }
        }

        private Stream StreamFor(string filePath)
        {
            FileStream stream;
            try
            {
                stream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            }
            catch (Exception ex)
            {
                fileProgress.ReportError("{0}: {1} - {2}: {3}".FormatWith
                    (Language.Language.GetLang("LANG_UNABLE_TO_OPEN_FILE"), filePath, Language.Language.GetLang("LANG_DETAILS"), ex.Message));
                return null;
            }

            // Empty and oversized files are closed before null is returned, so the caller only
            // receives an open stream that passed both checks.
            if (stream.Length == 0)
            {
                stream.Close();
                fileProgress.ReportError("{0}: '{1}'".FormatWith(Language.Language.GetLang("LANG_EMPTY_FILE"), filePath));
                return null;
            }

            if (stream.Length > maxFileSize)
            {
                stream.Close();
                // The %1 placeholder is replaced with the limit as text, for example "15 MB" for
                // the default.
                fileProgress.ReportError(Language.Language.GetLang("LANG_MAX_FILE_SIZE_LIMIT_EXCEEDED").Replace("%1", GetFileSizeAsText(maxFileSize)));
                return null;
            }

            return stream;
        }

        private string GetFileSizeAsText(long size)
        {
            var suf = new[] { "B", "KB", "MB", "GB" };
            var bytes = Convert.ToDouble(size);
            var place = 0;
            // Divides by 1024 while the value is at least 1024 and a larger unit exists, stopping
            // at GB. For example, 1536 gives "1.5 KB", and 15728640 goes through 15360 KB to "15
            // MB".
            while (bytes >= 1024 && place + 1 < suf.Length)
            {
                place += 1;
                bytes /= 1024;
            }
            return "{0:0.##} {1}".FormatWith(bytes, suf[place]);
        }


    }
}
