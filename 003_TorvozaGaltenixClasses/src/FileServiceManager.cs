/*
 * Carries file content between FileRecord and the file services, and shows their progress and
 * errors. Each call creates a fresh upload, download or delete manager from preferences that the
 * constructor builds once for the project. The upload and download managers get this object as
 * their progress sink. Progress reaches whatever dialog a caller assigned through ProgressDialog,
 * and each transfer first sets the bar's range from 0 to the record's compressed size; with no
 * dialog, updates are dropped.
 */
using System;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Vo.Library;
using static VulcanRTFuncs.Functions;
using static global::Library.Functions;
using global::Library;
using System.ServiceModel;
using Frontend.Infrastructure.FileServices;
using Torvoza.Galtenix.SQL;
using Infrastructure.FileServices;
using Frontend.Infrastructure;

namespace Torvoza.Galtenix.Classes
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)] public class FileServiceManager : Frontend.Infrastructure.FileServices.IFileProgress
	{
		protected ProgressBarDialog oProgressDialog;
		protected Project oProject;
		IFileServicePreferences oFileServicePreferences;

		virtual public void ShowError()
		{
		}
		public  virtual bool DeleteFile(FileRecord oFileRecord)
		{
			bool RetVal;
			// Records without a positive id are refused before any service call.
			if (!(oFileRecord.ID > 0))
			{
				DebugOutput("ERROR: No file selected - id: " + AsString(oFileRecord.ID));
				RetVal = false;
			}
			else
			{
				var deleter = new FileDeleteManager(oFileServicePreferences);

				// Service failures become a message box and false. The specific handlers come
				// first because FaultException and ProtocolException derive from
				// CommunicationException; the final Exception handler catches anything else.
				try {
					RetVal = deleter.Delete(oFileRecord.ID, oFileRecord.FileTable);
				} catch (TimeoutException exception) {
					ReportError(Languages.Language.GetLang("LANG_COULD_NOT_CONNECT_FOR_FILE_DELETE"));
					RetVal = false;
				} catch (FaultException exception) {
					ReportError(string.Format(Languages.Language.GetLang("LANG_ERROR_DELETING_FILE"), oFileRecord.Name));
					RetVal = false;
				} catch (ProtocolException exception) {
					ReportError(string.Format(Languages.Language.GetLang("LANG_UNKNOWN_ERROR_OCCURRED"), exception.Message));
					RetVal = false;
				} catch (CommunicationException exception) {
					ReportError(string.Format(Languages.Language.GetLang("LANG_UNKNOWN_ERROR_OCCURRED"), exception.Message));
					RetVal = false;
				} catch (Exception exception) {
					ReportError(string.Format(Languages.Language.GetLang("LANG_UNKNOWN_ERROR_OCCURRED"), exception.Message));
					RetVal = false;
				}
			}
			return RetVal;
		}
		[CLSCompliant(false)] public virtual int ProgressPosition
		{
			set
			{
				if (!Empty(oProgressDialog))
				{
					// The dialog is optional, so an update with none assigned is ignored.
					oProgressDialog.Position = (int)value;
				}
			}
		}
		/// <summary>
		/// Callback used by the transfer managers; it forwards to ProgressPosition.
		/// </summary>
		public virtual void ProgressChanged(int nProgress) {
			ProgressPosition = nProgress;
		}
		public  virtual void ReportError(string cMsg)
		{
			new Vulcan.VO.InfoBox(__Usual._NIL, Languages.Language.GetLang("LANG_ERROR"), cMsg).Show();
		}
		public virtual void ReportError(string cMsg, string cDetails)
		{
			new Vulcan.VO.InfoBox(__Usual._NIL, Languages.Language.GetLang("LANG_ERROR"), cMsg + "\r\n" + cDetails).Show();
		}
		virtual public Range ProgressRange
		{
			set
			{
				if (!Empty(oProgressDialog))
				{
					oProgressDialog.Range = value;
				}
			}
		}
		public virtual bool DownloadFile(string cSaveAsFileName, FileRecord oFileRecord) {
			ProgressRange = new Vulcan.VO.Range(0, oFileRecord.CompressedSize);
			bool RetVal;
			var downloader = new FileDownloadManager(oFileServicePreferences, this);

			// True when the file was written to cSaveAsFileName; exceptions from the downloader
			// are not caught here.
			RetVal = downloader.Download(oFileRecord.ID, oFileRecord.FileTable, cSaveAsFileName);
			return RetVal;
		}
		public FileServiceManager(Project oProject) {
			this.oProject = oProject;
			this.oFileServicePreferences = FileServicePreferencesFactory.Create(this.oProject);
		}
		public virtual ProgressBarDialog ProgressDialog
		{
			set
			{
				oProgressDialog = value;
			}
		}
		public virtual void SetProgressRange(int nMax)
		{
			ProgressRange = new Vulcan.VO.Range(0, nMax);
		}
		public virtual int UploadFile(string cUploadFilePath, FileRecord oFileRecord) {
			ProgressRange = new Vulcan.VO.Range(0, oFileRecord.CompressedSize);
			int RetVal;
			var uploader = new FileUploadManager(oFileServicePreferences, this);

			// Returns the id the service assigns; FileRecord stores it as its id and counts a
			// value above zero as success.
			RetVal = uploader.Upload(oFileRecord.ID, oFileRecord.Name, oFileRecord.FileTable, cUploadFilePath);
			return RetVal;
		}
	}
}
