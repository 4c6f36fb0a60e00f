/*
 * Holds one stored file that is attached to an item, and moves it between the database, the file
 * service and local disk. Load reads its details from cFileTable and Save writes them back. The
 * content travels through the FileServiceManager, which must be assigned before any upload,
 * download or delete. An upload runs _UploadFile, which takes the new id from the service;
 * _InsertInFileMap then links that id to the item, and Load(null) refreshes the fields. Downloads
 * land in a temporary copy named by _GetTmpFileName, which SaveAS, SaveToFolder and OpenFile reuse
 * when it already exists.
 */
using System;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Vo.Library;
using static VulcanRTFuncs.Functions;
using static global::Library.Functions;
using global::Library;
using System.IO;

namespace Torvoza.Galtenix.Classes
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)] public class FileRecord : DBRecord
	{
		protected string cDocType;
		protected string cUploaded;
		protected string cUploadedBy;
		protected string cDescription;
		protected string cUpdated;
		protected string cUpdatedBy;
		[CLSCompliant(false)] protected long nSize;
		[CLSCompliant(false)] protected long nCompressedSize;
		protected int nRevision;
		/// <summary>
		/// Outcome of the last Delete; Save returns false while this is set and no change is
		/// pending.
		/// </summary>
		protected bool lDeletedFailed;
		/// <summary>
		/// Set only by OpenFile; true when the download made for opening produced no file.
		/// </summary>
		protected bool lFileOperationFailed;
		protected bool lReadOnly;
		/// <summary>
		/// The constructor does not set this; assign it through the FileServiceManager property
		/// before uploading, downloading or deleting.
		/// </summary>
		protected FileServiceManager oFileServiceManager;
		protected DBItem oItem;
		protected string cFileTable;
		protected string cFilesMapTable;
		/// <summary>
		/// Column names and their matching values, in the same order, that identify the item in
		/// cFilesMapTable; each pair adds one condition or column to the map queries.
		/// </summary>
		protected __Array aFilesMapItemAttribs;
		protected __Array aFilesMapIds;
		[CLSCompliant(false)] protected int nOverlayIconIndex;
		/// <summary>
		/// A file of one item: cFileTable holds the file rows, cFilesMapTable links them to the item
		/// through the columns aFilesMapItemAttribs with the values aFilesMapIds.
		/// </summary>
		public FileRecord(int nId, DBItem oItem, Project oProject, string cFileTable, string cFilesMapTable, __Array aFilesMapItemAttribs, __Array aFilesMapIds) : base(nId, oProject)
		{
			this.oItem = oItem;
			this.cFileTable = cFileTable;
			this.cFilesMapTable = cFilesMapTable;
			this.aFilesMapItemAttribs = aFilesMapItemAttribs;
			this.aFilesMapIds = aFilesMapIds;
		}
		public virtual bool _DeleteInFileMap(int nFileId)
		{
			bool lRetVal;
			SQLQuery oQuery;
			bool lSuccess;
			string cQuery = "";
			// One condition per map column follows fileid: with columns {item_id, kind} the text
			// becomes DELETE FROM map WHERE fileid=? AND item_id=? AND kind=?. An empty column
			// list deletes every map row of the file.
			cQuery = "DELETE FROM " + cFilesMapTable + " WHERE fileid=?";
			for (uint i = 1; i <= ALen(aFilesMapItemAttribs); i += 1)
			{
				cQuery = cQuery + " AND " + (string)aFilesMapItemAttribs.__GetElement((int)i - 1) + "=?";
			}
			// The binds are nFileId followed by aFilesMapIds, so they only line up if there is one
			// value per column, in column order.
			oQuery = new SQLQuery(oProject.Connection, cQuery, new __Array(new __Usual[] { nFileId }).ArrayMerge(aFilesMapIds), false);
			lSuccess = oQuery.Success;
			oQuery.Close();
			lRetVal = lSuccess;
			return lRetVal;
		}
		protected virtual bool _UploadFile(string cFilename, bool lProgress)
		{
			bool lRetVal;
			FileRecordProgressDialog oProgDialog = default;
			if (Empty(cFilename))
			{
				DebugOutput("ERROR: empty file name");
				lRetVal = false;
			}
			else
			{
				// A record without a name takes the file part of the path, so C:\docs\plan.pdf
				// gives plan.pdf; an existing name is kept.
				if (Empty(cName))
				{
					cName = Path.GetFileName(cFilename);
				}
				// Any nonzero executable type rejects the file before anything is sent.
				if (GetFileExecutableType(cFilename) != 0)
				{
					new Vulcan.VO.InfoBox(__Usual._NIL, Languages.Language.GetLang("LANG_BAD_FILETYPE"), Languages.Language.GetLang("LANG_FILETYPE_NOT_ALLOWED")).Show();
					lRetVal = false;
				}
				else
				{
					if (lProgress)
					{
						oProgDialog = new FileRecordProgressDialog(__Usual._NIL, 350, 130);
						oProgDialog.AppendProgress(StringMerge(Languages.Language.GetLang("LANG_UPLOADING_FILE"), cFilename));
						oProgDialog.Show(3);
						VulcanVOGUIClasses.Functions.ApplicationExec(1);
						// Handing the dialog to the service manager lets its progress callbacks
						// move this dialog's bar during the transfer.
						oFileServiceManager.ProgressDialog = oProgDialog;
					}
					// The service returns the stored file's id, which replaces nID; zero or less
					// counts as failure.
					nID = oFileServiceManager.UploadFile(cFilename, this);
					if (lProgress)
					{
						oProgDialog.EndDialog(0);
					}
					lRetVal = nID > 0;
				}
			}
			return lRetVal;
		}

		public virtual string _DownloadFile(bool lForce)
		{
			string cRetVal;
			FileRecordProgressDialog oProgDialog;
			string cTempFile = "";
			// With lForce false, an existing temporary copy is returned without contacting the
			// service, so that copy is served until its name changes (new id or revision) or it is
			// erased, as ReplaceFile does.
			cTempFile = _GetTmpFileName();
			var oFile = new FileSpec(cTempFile);
			if (!lForce && oFile.Find())
			{
				cRetVal = cTempFile;
			}
			else
			{
				oProgDialog = new FileRecordProgressDialog(__Usual._NIL, 350, 100);
				oProgDialog.AppendProgress(StringMergeArray(Languages.Language.GetLang("LANG_DOWNLOADING_FILE"), new __Array(new __Usual[] { cName, SizeAsText })));
				oProgDialog.Show(3);
				VulcanVOGUIClasses.Functions.ApplicationExec(1);
				oFileServiceManager.ProgressDialog = oProgDialog;
				// The result is the temporary path on success and an empty string on failure; the
				// dialog is closed on both paths.
				if (!oFileServiceManager.DownloadFile(cTempFile, this))
				{
					oProgDialog.EndDialog(0);
					cRetVal = "";
				}
				else
				{
					oProgDialog.EndDialog(0);
					cRetVal = cTempFile;
				}
			}
			return cRetVal;
		}
		public virtual bool ReadOnly
		{
			get
			{
				return lReadOnly;
			}
			set
			{
				lReadOnly = value;
			}
		}
		[Vulcan.Internal.ClipperCallingConvention(new string[] { })] public virtual string _GetTmpFileName(params __Usual[] args)
		{
			string RetVal;
			string cFile = "";
			// ID, revision and document name are joined and then made valid for the file system:
			// ID 42, revision 3 and plan.pdf give 42_3_plan.pdf in the temp folder, so each
			// revision gets its own cached copy.
			cFile = Infrastructure.FileSystemHelper.GetValidFileName(AsString(ID) + "_" + AsString(nRevision) + "_" + cName);
			RetVal = Path.Combine(Infrastructure.FileSystemHelper.GetdPrisatraTempPath(), cFile);
			return RetVal;
		}
		public virtual string CompressedSizeAsText
		{
			get
			{
				string RetVal;
				RetVal = Infrastructure.FileSystemHelper.FormatByteSize((double)nCompressedSize);
				return RetVal;
			}
		}
		public override bool Load(SQLQuery oQuery)
		{
			bool lRetVal;
			bool lFreeQuery = false;
			// Without a query, the record reloads itself by nID and closes its own query; a query
			// passed in is read at its current row and left open for the caller.
			if (Empty(__Usual.op_Implicit(oQuery)))
			{
				lFreeQuery = true;
				oQuery = new SQLQuery(oProject.Connection, "SELECT * FROM " + cFileTable + " LEFT JOIN users u on (uploaded_by=u.username) WHERE fileid =?", new __Array(new __Usual[] { nID }), false);
				if (!oQuery.Success)
				{
					oQuery.Close();
					DebugOutput("ERROR during reload");
					return false;
				}
			}
			cName = oQuery.FieldGetByName("document_name").FromDBToString();
			cDocType = oQuery.FieldGetByName("document_type").FromDBToString();
			cUploaded = oQuery.FieldGetDateTimeByName("uploaded").FormatDateTimeString();
			// Uploader text is first name, last name and the username in parentheses, taken from
			// the users join.
			cUploadedBy = oQuery.FieldGetByName("first_name").FromDBToString() + " " + oQuery.FieldGetByName("last_name").FromDBToString() + " (" + oQuery.FieldGetByName("uploaded_by").FromDBToString() + ")";
			nSize = oQuery.FieldGetByName("size").FromDBToDword();
			cDescription = oQuery.FieldGetByName("description").FromDBToString();
			nCompressedSize = oQuery.FieldGetByName("compressed_size").FromDBToDword();
			nRevision = oQuery.FieldGetByName("revision").FromDBToInt();
			// Freshly loaded values count as unchanged, so Save has nothing to write.
			lHasChanged = false;
			if (lFreeQuery)
			{
				oQuery.Close();
			}
			lRetVal = true;
			return lRetVal;
		}
		public virtual unsafe bool SaveAS(string cNewFileName)
		{
			var allocatedPsz = new System.Collections.Generic.List<IntPtr>();
			try
			{
				string cTmpFile = "";
				if (Empty(cNewFileName))
				{
					DebugOutput("ERROR: empty filename");
					return false;
				}

				FileSpec oFile;
				try
				{
					oFile = new FileSpec(cNewFileName);
				}
				catch (Exception e)
				{
					new Vulcan.VO.InfoBox(__Usual._NIL, Languages.Language.GetLang("LANG_ERROR"), Languages.Language.GetLang("LANG_UNABLE_TO_OPEN_FILE") + StringMerge(": '%1' ", cNewFileName) + Languages.Language.GetLang("LANG_DETAILS") + ": " + DosErrString(FError())).Show();
					return false;
				}

				// An existing target needs the user's consent and must open before any download
				// starts, so a file that cannot be opened is reported up front.
				if (oFile.Find())
				{
					InfoBox oInfo = new InfoBox(__Usual._NIL, Languages.Language.GetLang("LANG_FILE_EXISTS"), StringMerge(Languages.Language.GetLang("LANG_OVERWRITE_FILE"), cNewFileName));

					oInfo.TYPE = 4;
					// Result 7 (IDNO) is taken as the user declining the overwrite.
					if (oInfo.Show() == 7)
					{
						return false;
					}
					// The handle only tests access and is closed at once; a handle of all ones is
					// taken as failure.
					void* uHandle = FOpen(cNewFileName, 1u);

					if ((long)uHandle == 0xFFFFFFFFL)
					{
						new Vulcan.VO.InfoBox(__Usual._NIL, Languages.Language.GetLang("LANG_ERROR"), Languages.Language.GetLang("LANG_UNABLE_TO_OPEN_FILE") + StringMerge(": '%1' ", cNewFileName) + Languages.Language.GetLang("LANG_DETAILS") + ": " + DosErrString(FError())).Show();
						return false;
					}
					FClose(uHandle);
				}
				// An earlier temporary copy is reused when present; otherwise the file is
				// downloaded first.
				cTmpFile = _DownloadFile(false);

				if (Empty(cTmpFile))
				{
					return false;
				}

				if (!FCopy(cTmpFile, cNewFileName))
				{
					DebugOutput("ERROR copying file");
					return false;
				}
				// 0x80 is the Win32 normal attribute and clears flags such as read-only that the
				// copy may carry; allocatedPsz keeps the native string alive until the finally
				// block releases it.
				VulcanVOWin32APILibrary.Functions.SetFileAttributes(new __Psz(Vulcan.Internal.CompilerServices.String2Psz(cNewFileName, allocatedPsz)), 0x80U);
				return true;
			}
			finally
			{
				unsafe
				{
					Vulcan.Internal.CompilerServices.String2PszRelease(allocatedPsz);
				}
			}
		}

		public virtual string ActualAndCompressedSizeText
		{
			get
			{
				string RetVal;
				// A zero compressed size shows only the plain size; otherwise the compressed size
				// follows in parentheses.
				if (nCompressedSize == 0)
				{
					RetVal = SizeAsText;
				}
				else
				{
					RetVal = SizeAsText + " (" + CompressedSizeAsText + ")";
				}
				return RetVal;
			}
		}
		public virtual bool _InsertInFileMap(int nFileId)
		{
			bool lRetVal;
			SQLQuery oQuery;
			bool lSuccess;
			string cQuery = "";
			string cBinds = "";
			// With columns {item_id}, the statement becomes INSERT INTO map(fileid, item_id)
			// VALUES (?, ?), bound to nFileId followed by aFilesMapIds in column order.
			cQuery = "INSERT INTO " + cFilesMapTable + "(fileid";
			cBinds = "?";
			for (uint i = 1; i <= ALen(aFilesMapItemAttribs); i += 1)
			{
				cQuery = cQuery + ", " + (string)aFilesMapItemAttribs.__GetElement((int)i - 1);
				cBinds = cBinds + ", ?";
			}
			cQuery = cQuery + ") VALUES (" + cBinds + ")";
			oQuery = new SQLQuery(
					oProject.Connection, cQuery,
					new __Array(new __Usual[] { nFileId }).ArrayMerge(aFilesMapIds), false);
			lSuccess = oQuery.Success;
			oQuery.Close();
			lRetVal = lSuccess;
			return lRetVal;
		}

		public virtual string NameNoExtenstion
		{
			get
			{
				string RetVal;

				// RAt gives the 1-based position of the last dot, or 0 when there is none:
				// report.v2.pdf gives 10 and so report.v2, .profile gives 1 and so an empty
				// string, and README stays whole.
				int nExtPos = (int)RAt(".", cName);
				if (nExtPos == 1)
				{
					RetVal = "";
				}
				else if (nExtPos > 1)
				{
					RetVal = SubStr(Name, 1, nExtPos - 1);
				}
				else
				{
					RetVal = Name;
				}
				return RetVal;
			}
			set
			{
				// A value that contains a path or wildcard character is ignored without notice,
				// and the name stays as it was.
				if (InStr("\\", value) ||
					InStr("/", value) ||
					InStr(":", value) ||
					InStr("*", value) ||
					InStr("?", value) ||
					InStr("\"", value) ||
					InStr("<", value) ||
					InStr(">", value) ||
					InStr("|", value))
				{
					return;
				}

				// The stored document type is added back as the extension, so setting report on a
				// pdf record gives report.pdf.
				if (cDocType.Length > 0)
				{
					value = value + "." + cDocType;
				}
				Name = value;
			}
		}
		public virtual long CompressedSize
		{
			get
			{
				return nCompressedSize;
			}
		}
		public override void Delete()
		{
			// Nothing is returned; the outcome is kept in lDeletedFailed. A record without an id,
			// or marked read-only, fails without calling the service.
			if (Empty(nID) || lReadOnly)
			{
				lDeletedFailed = true;
			}
			else if (!oFileServiceManager.DeleteFile(this))
			{
				DebugOutput("ERROR deleting file");
				lDeletedFailed = true;
			}
			else
			{
				lDeletedFailed = false;
			}
		}
		public virtual string Description
		{
			get
			{
				return cDescription;
			}
			set
			{
				if (!StrEquals(value, cDescription))
				{
					lHasChanged = true;
					cDescription = value;
				}
			}
		}
		public virtual bool UploadFile(string cFilename)
		{
			return UploadFile(cFilename, true);
		}
		public virtual bool UploadFile(string cFilename, bool lProgress)
		{
			bool RetVal;
			// Order matters: the map row needs the id that _UploadFile has just stored in nID, and
			// Load then reads the fields the upload wrote.
			if (!_UploadFile(cFilename, lProgress))
			{
				RetVal = false;
			}
			else if (_InsertInFileMap(nID))
			{
				RetVal = Load(null);
			}
			else
			{
				RetVal = false;
			}
			return RetVal;
		}
		public virtual string DocType
		{
			get
			{
				return cDocType;
			}
		}
		public virtual string FileTable
		{
			get
			{
				return cFileTable;
			}
		}
		public virtual Icon LargeIcon
		{
			get
			{
				return GetAssociatedIcon("*." + DocType, true);
			}
		}
		public virtual bool FileOperationFailed
		{
			get
			{
				return lFileOperationFailed;
			}
		}
		public virtual FileServiceManager FileServiceManager
		{
			set
			{
				oFileServiceManager = value;
			}
		}
		public virtual int OverlayIconIndex
		{
			get
			{
				return nOverlayIconIndex;
			}
			set
			{
				nOverlayIconIndex = value;
			}
		}
		public virtual string UploadedBy
		{
			get
			{
				return cUploadedBy;
			}
		}
		public virtual string RevisionText
		{
			get
			{
				return AsString(nRevision);
			}
		}
		public virtual string UpdatedBy
		{
			get
			{
				return cUpdatedBy;
			}
		}
		public virtual bool ReplaceFile(string cFilename)
		{
			return ReplaceFile(cFilename, true);
		}
		public virtual bool ReplaceFile(string cFilename, bool lProgress)
		{

			var allocatedPsz = new System.Collections.Generic.List<IntPtr>();
			try
			{
				bool lSuccess;
				string cCache = "";
				// The cached copy under the current name is erased, so a later download does not
				// return the old content. Attributes are reset first so a read-only copy can be
				// deleted, and a failed erase is only logged.
				cCache = _GetTmpFileName();
				var oCachefile = new FileSpec(cCache);
				if (oCachefile.Find())
				{
					DebugOutput("Erasing previous cached version");
					VulcanVOWin32APILibrary.Functions.SetFileAttributes(new __Psz(Vulcan.Internal.CompilerServices.String2Psz(cCache, allocatedPsz)), 0x80U);
					if (!FErase(cCache))
					{
						DebugOutput("Delete failed: ", DosErrString(FError()), cCache);
					}
				}
				else
				{
					DebugOutput("No cached version", cCache);
				}

				// Unlike UploadFile, no map row is inserted, so the record keeps its existing link
				// to the item.
				if (!_UploadFile(cFilename, lProgress))
				{
					return false;
				}
				lSuccess = Load(null);
				return lSuccess;
			}
			finally
			{
				unsafe
				{
					Vulcan.Internal.CompilerServices.String2PszRelease(allocatedPsz);
				}
			}
		}

		public virtual int revision
		{
			get
			{
				return nRevision;
			}
		}
		public virtual Icon SmallIcon
		{
			get
			{
				return GetAssociatedIcon("*." + DocType, false);
			}
		}
		public override bool Save()
		{
			bool lRetVal;
			// Only the name, type and description are written, and only when changed; with nothing
			// pending, a failed earlier Delete makes Save report false.
			if (lHasChanged)
			{
				SQLQuery oQuery = new SQLQuery(oProject.Connection, "UPDATE " + cFileTable + " SET document_name=?, document_type=?, description=? WHERE fileid=?", new __Array(new __Usual[] { cName, cDocType, cDescription, nID }), false);
				if (!oQuery.Success)
				{
					oQuery.Close();
					return false;
				}
				oQuery.Close();
				lHasChanged = false;
			}
			else if (lDeletedFailed)
			{
				return false;
			}
			lRetVal = true;
			return lRetVal;
		}
		/// <summary>
		/// Downloads the file to its temporary copy (kept if already there) and opens it with the
		/// program the system associates with it. False when the download fails or is cancelled
		/// (FileOperationFailed then says so) or when nothing opens the file (the list windows then
		/// offer Save As).
		/// </summary>
		public virtual bool OpenFile()
		{
			string cTmpFile = _DownloadFile(false);
			lFileOperationFailed = Empty(cTmpFile);
			if (lFileOperationFailed)
			{
				return false;
			}
			try
			{
				// The shell opens the path with its associated program; a Win32Exception yields
				// false while FileOperationFailed stays false, which tells this case apart from a
				// failed download.
				System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(cTmpFile) { UseShellExecute = true });
				return true;
			}
			catch (System.ComponentModel.Win32Exception)
			{
				return false;
			}
		}

		public virtual bool SaveToFolder(string cFolder)
		{
			bool RetVal;
			if (Empty(cFolder))
			{
				DebugOutput("ERROR: empty folder");
				RetVal = false;
			}
			else
			{
				// The stored document name is joined to the folder with a backslash and passed to
				// SaveAS, which handles the overwrite prompt and the download.
				RetVal = SaveAS(cFolder + "\\" + cName);
			}
			return RetVal;
		}
		[CLSCompliant(false)] public virtual long Size
		{
			get
			{
				return nSize;
			}
		}
		public virtual string SizeAsText
		{
			get
			{
				string RetVal;
				RetVal = Infrastructure.FileSystemHelper.FormatByteSize((double)nSize);
				return RetVal;
			}
		}
		public virtual string TypeName
		{
			get
			{
				return GetFileType(cName);
			}
		}
		public virtual string Updated
		{
			get
			{
				return cUpdated;
			}
		}
		public virtual string Uploaded
		{
			get
			{
				return cUploaded;
			}
		}
		public virtual string UploadedLong
		{
			get
			{
				return Uploaded + " " + UploadedBy;
			}
		}
	}
}
