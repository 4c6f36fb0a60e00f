/*
 * Uploads a local file through FileUploadService. It opens the file and checks it is non-empty and
 * within the size limit, then obtains a file id: Replace when an original id is given, Create
 * otherwise. The file is then streamed zlib-compressed in chunks of up to 80 KB via Append and
 * closed with Finished. Failures are reported to the IFileProgress and return -1; success returns
 * the file id.
 */
using System;
using System.IO;
using System.Linq;
using Ionic.Zlib;
using Torvoza.Galtenix.Language;

namespace Infrastructure.FileService
{
	public class FileUploadManager : FileManager
	{
		/// <summary>
		/// 81920 bytes, i.e. 80 KB, read from the compressor per Append call.
		/// </summary>
		private const int ChunkSize = 81920;
		private const int Error = -1;
		private readonly FileUploadService service;
		private readonly IFileProgress fileProgress;
		/// <summary>
		/// 15 * 1024 * 1024 bytes.
		/// </summary>
		private readonly long maxFileSize = 15728640; // default = 15MB

		public FileUploadManager(IFileServicePreferences preferences, IFileProgress progress)
			: base(preferences)
		{
			var mb = Preferences.FileMaxSizeInMegaByte;
			if (mb > 0)
			{
				// For example, 20 MB gives 20971520 bytes. Zero or a negative setting keeps the 15
				// MB default.
				maxFileSize = 1*1024*1024*mb;
			}

			service = new FileUploadService(Preferences.FileServiceUrl);
			// Without a progress object, NoFileProgress turns every ReportError into an
			// ApplicationException instead of a -1 return.
			fileProgress = progress ?? new NoFileProgress();
		}

		public int Upload(int originalId, string name, string fileTable, string filePath)
		{
			if (!service.Connected)
			{
				fileProgress.ShowError();
				return Error;
			}

			var stream = StreamFor(filePath);

			if (stream == null)
			{
				fileProgress.ShowError();
				return Error;
			}

			// The range is set from the uncompressed file length.
			fileProgress.SetProgressRange(Convert.ToInt32(stream.Length));

			var fileId = GetFileId(originalId, name, fileTable, stream.Length);
			// GetFileId has already reported exceptions itself; a non-positive id from Create
			// without an exception is returned as an error with no report.
			if(fileId <= 0)
			{
				return Error;
			}

			var buffer = new byte[ChunkSize];
			// Reading from a ZlibStream in Compress mode yields the compressed form of the file as
			// it is read.
			var zlibStream = new ZlibStream(stream, CompressionMode.Compress) { FlushMode = FlushType.Finish };
			int totalSent = 0;

			try
			{
				int sent;
				while ((sent = zlibStream.Read(buffer, 0, ChunkSize)) > 0)
				{
					// Take(sent) trims the final, partly filled buffer so that only the bytes
					// actually read are sent.
					var dataToSend = buffer.Take(sent).ToArray();

					if (!service.Append(dataToSend))
					{
						fileProgress.ReportError(ExceptionMessageForFileTransfer(string.Empty));
                        return Error;
					}

					totalSent += sent;
					fileProgress.ProgressChanged(totalSent);
				}

				// The result of Finished is checked.
				if (!service.Finished())
				{
					fileProgress.ReportError(ExceptionMessageForFileTransfer(string.Empty));
					return Error;
				}
			}
			catch (Exception ex)
			{
				// Any exception during Append or Finished is reported together with its message.
				fileProgress.ReportError(ExceptionMessageForFileTransfer(ex.Message));
                return Error;
			}
			
			try
			{
				// Closing happens only after Finished has succeeded; a failure here still makes
				// the whole upload return -1.
				zlibStream.Close();
			}
			catch(Exception ex)
			{
				fileProgress.ReportError(String.Format("{0}: {1} - {2}: {3}", Language.GetLang("LANG_ERROR_CLOSING_FILE"), filePath, Language.GetLang("LANG_DETAILS"), ex.Message));
                return Error;
			}

			return fileId;
		}

		private string ExceptionMessageForFileTransfer(string exceptionMessage)
		{
			return string.Format("{0} - {1}: {2}",
				Language.GetLang("LANG_ERROR_TRANSFERING_FILE"),
				Language.GetLang("LANG_DETAILS"),
				exceptionMessage);
		}

		private int GetFileId(int originalId, string fileName, string fileTable, long streamLength)
		{
			try
			{
				// An existing file is overwritten and keeps its id.
				if (originalId > 0)
				{
					service.Replace(originalId, Convert.ToInt32(streamLength), fileTable, Preferences.ServerName, Preferences.DatabaseName, Preferences.UserName, Preferences.Password);
					return originalId;
				}
				else
					return service.Create(fileName, Convert.ToInt32(streamLength), fileTable, Preferences.ServerName, Preferences.DatabaseName, Preferences.UserName, Preferences.Password);
			}
			catch (TimeoutException)
			{
				// Timeouts get their own message instead of the generic transfer error.
				fileProgress.ReportError(Language.GetLang("LANG_COULD_NOT_CONNECT_FOR_FILE_UPLOAD"));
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
				fileProgress.ReportError(string.Format("{0}: {1} - {2}: {3}", Language.GetLang("LANG_UNABLE_TO_OPEN_FILE"), filePath, Language.GetLang("LANG_DETAILS"), ex.Message));
				return null;
			}

			// Empty files are rejected before any service call is made.
			if (stream.Length == 0)
			{
				var exception = "{0}: '{1}'".FormatWith(Language.GetLang("LANG_EMPTY_FILE"), filePath);
				fileProgress.ReportError(exception);
				return null;
			}

			if (stream.Length > maxFileSize)
			{
				// The localized message template is filled with a readable size, for example "15
				// MB".
				var exception = Language.GetLang("LANG_MAX_FILE_SIZE_LIMIT_EXCEEDED").FormatWith(GetFileSizeAsText(maxFileSize));
				fileProgress.ReportError(exception);
				return null;
			}

			return stream;
		}

		/// <summary>
		/// Divides by 1024 while at least 1024 remains, stopping at GB. For example, 15728640
		/// becomes 15360 and then 15, giving "15 MB"; 1536 gives "1.5 KB".
		/// </summary>
		private string GetFileSizeAsText(long size)
		{
			string[] SizeSuffixes = new[] { "B", "KB", "MB", "GB" };

			double len = Convert.ToDouble(size);

			int order = 0;
			while (len >= 1024 && order + 1 < SizeSuffixes.Length)
			{
				order++;
				len = len / 1024;
			}

			return string.Format("{0:0.##} {1}", len, SizeSuffixes[order]);
		}
	}
}
