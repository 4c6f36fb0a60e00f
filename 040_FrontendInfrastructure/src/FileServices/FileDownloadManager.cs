/*
 * Downloads a stored file from the file service to a local path, inflating it with zlib as the
 * data arrives. Download creates the target directory, checks the client state and opens a
 * server-side session with Start. It then hands a fresh output file to WriteTo, which pulls chunks
 * through DownloadToStream until a short chunk arrives. Any exception is passed to the progress
 * sink and the partial file is deleted; network-type failures get a connection message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Ionic.Zlib;
using Languages;

namespace Frontend.Infrastructure.FileServices
{
    public class FileDownloadManager : FileManager
    {
        /// <summary>
        /// Bytes asked for per Read; a reply shorter than this ends the download loop.
        /// </summary>
        private const int ChunkSize = 81920;
        private readonly FileDownloadService service;
        private readonly IFileProgress fileProgress;
        /// <summary>
        /// These are matched by exact type below, so subclasses of these exceptions are reported as
        /// generic errors.
        /// </summary>
        private readonly IEnumerable<Type> networkExceptions = new List<Type> { typeof(WebException), typeof(TimeoutException), typeof(SocketException) };

        public FileDownloadManager(IFileServicePreferences preferences, IFileProgress progress)
            : base(preferences)
        {
            service = new FileDownloadService(Preferences.FileServiceUrl);
            // NoFileProgress throws from ReportError, so without a sink every reported error
            // becomes an InvalidOperationException.
            fileProgress = progress ?? new NoFileProgress();
        }

        public bool Download(int id, string fileTable, string fileName)
        {
            try
            {
                if (!global::Infrastructure.FileSystemHelper.ForceDirectory(Path.GetDirectoryName(fileName))) return false;

                if (!service.Connected) return false;

                // Start must succeed before any Read, because it opens the operation context and
                // captures the header that Read resends.
                if (!service.Start(id, fileTable, Preferences.ServerName, Preferences.DatabaseName, Preferences.UserName, Preferences.Password)) return false;

                using (var outStream = StreamFor(fileName))
                {
                    // A null stream means StreamFor has already reported why the file could not be
                    // created.
                    return outStream != null && WriteTo(outStream);
                }
            }
            catch (Exception exception)
            {
                if (networkExceptions.Any(x => exception.GetType() == x))
                {
                    fileProgress.ReportError(Language.GetLang("LANG_COULD_NOT_CONNECT_FOR_FILE_DOWNLOAD"), exception.Message);
                }
                else
                {
                    fileProgress.ReportError(exception.Message);
                }
                global::Infrastructure.FileSystemHelper.TryDelete(fileName);
                return false;
            }
        }

        private Stream DownloadToStream(Stream stream)
        {
            int numBytesRead;
            var i = 0;

            do
            {
                // The offset advances by the bytes received. For a 200000-byte payload the reads
                // return 81920, 81920 and 36160, and the loop stops after the third. For an exact
                // multiple of the chunk size, a final empty read ends it.
                var data = service.Read(i, ChunkSize);
                numBytesRead = data.Length;
                i += data.Length;
                stream.Write(data, 0, data.Length);
                // Progress is the running count of compressed bytes received, not the size of the
                // written output.
                fileProgress.ProgressChanged(i);
            }
            while (numBytesRead >= ChunkSize);

            return stream;
        }
        
        private bool WriteTo(Stream stream)
        {
            try
            {
                // Data flows through a decompressing ZlibStream into the file; on a ZlibException
                // the stream variable still refers to the FileStream, because the assignment never
                // completed.
                stream = DownloadToStream(new ZlibStream(stream, CompressionMode.Decompress));
            }
            catch (ZlibException)
            {
                // Fallback to support uncompressed files BACKWARDS INCOMPABILITY WITH SERVER VERSION 4 ETC
                var tempStream = new MemoryStream();
                // The fallback downloads again from offset zero into memory, then inflates the
                // whole buffer in one UncompressBuffer call.
                DownloadToStream(tempStream);

                var uncompressedBuffer = ZlibStream.UncompressBuffer(tempStream.ToArray());
                tempStream.Close();

                // Rewinding makes the inflated buffer overwrite whatever the failed streaming
                // attempt had written at the start of the file.
                stream.Seek(0, SeekOrigin.Begin); // Rewind
                stream.Write(uncompressedBuffer, 0, uncompressedBuffer.Length);
            }
            finally
            {
                // On success this closes the ZlibStream returned by DownloadToStream, which
                // flushes its remaining output to the file.
                stream.Close();
            }

            return true;
        }

        private FileStream StreamFor(string fileName)
        {
            try
            {
                global::Infrastructure.FileSystemHelper.TryDelete(fileName);
                // Any existing file is deleted first, and FileMode.Create creates the file or
                // empties it.
                return new FileStream(fileName, FileMode.Create);
            }
            catch (Exception exception)
            {
                // The error is reported and null returned; Download treats null as failure.
                fileProgress.ReportError(string.Format("{0}: '{1}'", Language.GetLang("LANG_UNABLE_TO_CREATE_FILE"), fileName), exception.Message);
                return null;
            }
        }
    }
}
