/*
 * Downloads a stored file from the file service in 4096-byte chunks and writes it, decompressed,
 * to a local path. Download checks the service connection and starts the transfer with the id,
 * table and credential values. It then creates the target through StreamFor and passes it to
 * WriteTo, which pulls chunks via DownloadToStream through a zlib decompressor. If that streaming
 * decompression throws a ZlibException, the data is fetched again into memory and decompressed in
 * one piece. Caught errors become messages for the progress sink, and the caller sees only true or
 * false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Net;
using System.Net.Sockets;
using Ionic.Zlib;
using PGK.Extensions;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Fileservice
{
    public class FileDownloadManager : FileManager
    {
        private const int ChunkSize = 4096;
        private readonly FileDownloadService service;
        /// <summary>
        /// ExceptionMessageFor compares exact types, so a subclass of one of these gets only its
        /// own message.
        /// </summary>
        private readonly IEnumerable<System.Type> networkExceptions = new List<System.Type>
            {typeof (WebException), typeof (TimeoutException), typeof (FaultException), typeof (SocketException)};
        private readonly IFileProgress fileProgress;

        public FileDownloadManager(IProject project, IFileProgress progress)
            : base(project)
        {
            service = new FileDownloadService(FileServiceUrl);
            // A null progress is replaced, so later ReportError and ProgressChanged calls need no
            // null check.
            fileProgress = progress ?? new NoFileProgress();
        }

        public bool Download(int id, string fileTable, string fileName)
        {
            try
            {
                if (!service.Connected)
                    return false;

                if (!service.start(id, fileTable, Host, DB, Username, Password))
                    return false;

                var stream = StreamFor(fileName);
                // A null stream means StreamFor already reported the error. WriteTo returns true
                // unless it throws, and a throw lands in the catch below.
                return stream != null && WriteTo(stream);
            }
            catch (Exception e)
            {
                fileProgress.ReportError(ExceptionMessageFor(e));
                return false;
            }
        }

        private Stream DownloadToStream(Stream stream)
        {
            var buffer = new byte[ChunkSize];
            var i = 0;
            // Loops until the service returns fewer than ChunkSize bytes; the initial buffer only
            // lets the first pass run. For 10000 bytes, Read gives 4096, 4096 and then 1808, and
            // the loop stops with i at 10000.
            while (buffer.Length >= ChunkSize)
            {
                buffer = service.Read(i, ChunkSize);
                i += buffer.Length;
                stream.Write(buffer, 0, buffer.Length);
                fileProgress.ProgressChanged(i);
            }
            return stream;
        }

        private bool WriteTo(Stream stream)
        {
            try
            {
                try
                {
                    // On success, stream refers to the zlib wrapper that DownloadToStream returns,
                    // and that is what the finally block closes.
                    stream = DownloadToStream(new ZlibStream(stream, CompressionMode.Decompress));
                }
                catch (Exception exception)
                {
                    if (exception is ZlibException)
                    {
                        // Here stream is still the file, because the assignment above never
                        // completed. DownloadToStream starts again from offset 0 into memory, and
                        // the whole buffer is then decompressed and written over the file from its
                        // start.
                        var memoryStream = new MemoryStream();
                        DownloadToStream(memoryStream);
                        var bu = ZlibStream.UncompressBuffer(memoryStream.ToArray());
                        memoryStream.Close();
                        stream.Seek(0, SeekOrigin.Begin);
                        stream.Write(bu, 0, bu.Length);
                    }
                    else
                    {
                        // Other failures propagate to Download, which reports them; the finally
                        // block still closes the stream.
                        throw;
                    }
                }
            }
            finally
            {
                stream.Close();
            }
            return true;
        }

        private string ExceptionMessageFor(Exception ex)
        {
            if (networkExceptions.Any(x => ex.GetType() == x))
                return "{0}\n\n {1}".FormatWith(Language.Language.GetLang("LANG_COULD_NOT_CONNECT_FOR_FILE_DOWNLOAD"), ex.Message);
            return ex.Message;
        }

        private FileStream StreamFor(string fileName)
        {
            try
            {
                if (File.Exists(fileName))
                    File.Delete(fileName);
                // On failure the error is reported here, and the null return tells Download to
                // stop.
                return new FileStream(fileName, FileMode.Create);
            }
            catch (Exception exception)
            {
                fileProgress.ReportError("{0}: '{1}'\n\n{2}: {3}".FormatWith
                    (Language.Language.GetLang("LANG_UNABLE_TO_CREATE_FILE"), fileName, Language.Language.GetLang("LANG_DETAILS"), exception.Message));
            }
            return null;
        }
    }
}
