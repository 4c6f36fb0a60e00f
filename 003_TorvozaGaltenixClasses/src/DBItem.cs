/*
 * DBItem adds created/changed audit text, file lookup by name and picture hooks to the record
 * base, with defaults that return null, empty or nothing, so subclasses supply GetFiles,
 * GetLastChanged, Images and loading. DBItemPicture maps one image row whose table and column
 * names are held in _cTable, _cItemAtt and _cImageAtt and spliced into every statement. Bytes are
 * written by InsertImage (file, downsized first) or InsertBitmap (in-memory JPEG), both through
 * _SaveImage, and rewritten by UpdateImage. GetBitmap fetches the bytes once and caches them, and
 * GetImage turns that bitmap into a FabPaintLib image. The Note and Position setters mark the row
 * changed so that Save writes only after one of them changed.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using VulcanRTFuncs;
using Languages;
using Desktop.Common.Registry;
using Frontend.Infrastructure.Images;
using VulcanVOWin32APILibrary;
using Torvoza.Galtenix.SQL;
using Vo.Library;

namespace Torvoza.Galtenix.Classes {
	using FabPaintLib = EvmeTro.FabPaintLib;
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public abstract class DBItem : DBRecord {
		/// <summary>
		/// Plain storage behind ImageCount; nothing in this class updates it.
		/// </summary>
		protected int nImageCount;

		/// <summary>
		/// Loads lazily: an empty cChanged calls GetLastChanged first. The base GetLastChanged does
		/// nothing, so without an override the value stays empty and every read calls it again.
		/// </summary>
		public virtual string Changed {
			get {
				if (VulcanRTFuncs.Functions.Empty((__Usual)cChanged)) {
					GetLastChanged();
				}
				return cChanged;
			}
			set {
				cChanged = value;
			}
		}

		public virtual string Created {
			get {
				return cCreated;
			}
		}

		public virtual bool IsEmpty {
			set {
				lIsEmpty = value;
			}
		}

		protected string cCreatedBy = "";
		protected string cCreated = "";
		protected string cChanged = "";
		protected string cChangedBy = "";
		/// <summary>
		/// Starts true so that the first MakeValid call runs Load; nothing here clears it except
		/// the IsEmpty setter.
		/// </summary>
		protected bool lIsEmpty = true;

		/// <summary>
		/// Same lazy fill as Changed, through the same GetLastChanged call.
		/// </summary>
		public virtual string ChangedBy {
			get {
				if (VulcanRTFuncs.Functions.Empty((__Usual)cChangedBy)) {
					GetLastChanged();
				}
				return cChangedBy;
			}
			set {
				cChangedBy = value;
			}
		}

		[ClipperCallingConvention(new string[] { "cFileName" })]
		public virtual bool FileExists(params __Usual[] args) {
			bool lRetVal;
			__Usual cFileName = __Usual._NIL;
			if (args != null && args.Length > 0) {
				cFileName = args[0];
			}
			__Array aTemp = GetFiles();

			if (VulcanRTFuncs.Functions.AScan((__Usual)aTemp, (__Usual)(Codeblock)new FileNameMatchBlock(cFileName)) != 0u) {
				lRetVal = true;
			} else {
				lRetVal = false;
			}
			return lRetVal;
		}

		/// <summary>
		/// DBRecord treats id 0 as empty and sets lNew to true; this line then overrides that, so a
		/// parameterless item is not marked new.
		/// </summary>
		public DBItem() : base(0, null) {
			lNew = false;
		}

		/// <summary>
		/// A non-empty id is stored by DBRecord; an empty one leaves nID unset and marks the record
		/// new.
		/// </summary>
		public DBItem(int nId, Project oProject) : base(nId, oProject) {
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual bool MakeValid(params __Usual[] args) {
			if (lIsEmpty) {
				return Load((SQLQuery)null);
			} else {
				return true;
			}
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual FileRecord NewFile(params __Usual[] args) {
			return null;
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual __Array GetFiles(params __Usual[] args) {
			return null;
		}

		/// <summary>
		/// Builds a new empty array on every read, so callers may modify it freely.
		/// </summary>
		public virtual __Array Occurrences {
			get {
				return new __Array(new __Usual[0]);
			}
		}

		public virtual string CreatedBy {
			get {
				return cCreatedBy;
			}
			set {
				cCreatedBy = value;
			}
		}

		[ClipperCallingConvention(new string[] { "cFileName" })]
		public virtual FileRecord GetFile(params __Usual[] args) {
			__Array aTemp;
			FileRecord lRetVal = null;
			uint nRetPos;
			__Usual cFileName = __Usual._NIL;
			if (args != null && args.Length > 0) {
				cFileName = args[0];
			}
			aTemp = GetFiles();

			nRetPos = VulcanRTFuncs.Functions.AScan((__Usual)aTemp, (__Usual)(Codeblock)new FileNameMatchBlock(cFileName));
			if (nRetPos > 0) {
				lRetVal = (FileRecord)__Usual.ToObject(aTemp.__GetElement((int)nRetPos - 1));
			} else {
				lRetVal = null;
			}

			return lRetVal;
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual void GetLastChanged(params __Usual[] args) {
		}

		public virtual int ImageCount {
			get { return nImageCount; }
			set { nImageCount = value; }
		}

		/// <summary>
		/// Passes 0 as id, which counts as empty, so the constructor ignores the other arguments;
		/// the picture gets an id only once _SaveImage runs.
		/// </summary>
		public virtual DBItemPicture NewImageObject {
			get {
				return new DBItemPicture(oProject, (__Usual)0, "", "", "", 0);
			}
		}

		public virtual __Array Images {
			get {
				return null;
			}
		}

		/// <summary>
		/// Reads Changed and ChangedBy through their properties, so either may trigger
		/// GetLastChanged. The "by" label is lowercased both times.
		/// </summary>
		public virtual string StatusText {
			get {
				return Languages.Language.GetLang("LANG_CREATED") + ": " + Created + " " + VulcanRTFuncs.Functions.Lower(Languages.Language.GetLang("LANG_BY")) + ": " + CreatedBy + " / " + Languages.Language.GetLang("LANG_CHANGED") + ": " + Changed + " " + VulcanRTFuncs.Functions.Lower(Languages.Language.GetLang("LANG_BY")) + ": " + ChangedBy;
			}
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual string TabWindowUpdatedByOtherUser(params __Usual[] args) {
			VulcanRTFuncs.Functions.QOut((__Usual)"ERROR: Item:TabWindowUpdatedByOtherUser() must be implemented by the subclasses!");
			return "";
		}

		[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
		private sealed class FileNameMatchBlock : Codeblock {
			private __Usual cFileName;

			internal FileNameMatchBlock(__Usual cFileName) : base(1) {
				this.cFileName = cFileName;
			}

			public override __Usual Eval(params __Usual[] args) {
				__Usual x = (args != null && args.Length > 0) ? args[0] : __Usual._NIL;
				return (__Usual)global::Library.Functions.StrEquals((string)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(x), "Name"), (string)cFileName);
			}
		}
	}

	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class DBItemPicture {
		protected string cTime;
		protected string cUser;
		protected string cNote;
		protected int nPosition;
		protected __Usual uID;
		protected string _cTable;
		protected string _cItemAtt;
		protected string _cImageAtt;
		protected bool lHasChanged;
		/// <summary>
		/// Set after the first fetch even when it returned null, so a row without an image is not
		/// queried again.
		/// </summary>
		private bool lImageDataLoaded;
		private byte[] aImageData;
		protected Project oProject;
		protected bool lEditable;
		/// <summary>
		/// Fallback for the ExportImageSize preference used when InsertImage downsizes a file.
		/// </summary>
		protected int nMaxHeight;

		/// <summary>
		/// Defaults are assigned first. The passed time, user, note and position are kept only when
		/// uID is non-empty; otherwise they are dropped and uID keeps its default.
		/// </summary>
		public DBItemPicture(Project oProject, __Usual uID, string cTime, string cUser, string cNote, int nPosition) {
			this.cTime = "";
			this.cUser = "";
			this.cNote = "";
			_cTable = "";
			_cItemAtt = "";
			_cImageAtt = "image";
			lHasChanged = false;
			lImageDataLoaded = false;
			lEditable = true;
			nMaxHeight = 800;
			this.oProject = oProject;
			if (!VulcanRTFuncs.Functions.Empty(uID)) {
				this.uID = uID;
				this.cUser = cUser;
				this.cTime = cTime;
				this.cNote = cNote;
				this.nPosition = nPosition;
			}
		}

		/// <summary>
		/// Reserves the id from the table's "_id_seq" sequence before inserting, because the INSERT
		/// needs it. uID already holds the new id when the INSERT runs, even if that INSERT fails.
		/// </summary>
		public virtual bool _SaveImage(byte[] oFile, __Usual oItemID) {
			SQLQuery oQuery = new SQLQuery(oProject.Connection, "SELECT nextval(?)", new __Array(new __Usual[] { (__Usual)(_cTable + "_id_seq") }), (__Usual)false);

			if (!oQuery.Success) {
				oQuery.Close();
				return false;
			}
			// FieldGet is 1-based here: column 1 is the only selected value, nextval's result.
			uID = oQuery.FieldGet(1);
			oQuery.Close();

			__Usual uFile = __Usual.op_Implicit((object)oFile);
			oQuery = new SQLQuery(oProject.Connection, "INSERT INTO " + _cTable + " (id," + _cItemAtt + ", " + _cImageAtt + ", position, note) VALUES (?, ?, ?, ?, ?)",
				new __Array(new __Usual[] { uID, oItemID, uFile, (__Usual)nPosition, (__Usual)cNote }), (__Usual)false);
			if (!oQuery.Success) {
				oQuery.Close();
				return false;
			}
			oQuery.Close();

			return true;
		}

		/// <summary>
		/// Overridable hook that supplies the item id stored in the reference column.
		/// </summary>
		public virtual __Usual _GetItemId(DBItem oItem) {
			return (__Usual)oItem.ID;
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual bool Load(params __Usual[] args) {
			SQLQuery oQuery;
			oQuery = new SQLQuery(oProject.Connection, "SELECT time, username, last_name ||', '||first_name as full_name, note, position FROM " + _cTable + " LEFT JOIN users USING (username) WHERE id=? ORDER BY position", new __Array(new __Usual[] { uID }), (__Usual)false);
			if (oQuery.Success) {
				cTime = global::Library.Functions.FormatDateTimeString(oQuery.FieldGetDateTimeByName("time"));
				// cUser holds the display name built as last name, comma, first name, not the
				// stored username.
				cUser = oQuery.FieldGetStringByName("full_name");
				cNote = oQuery.FieldGetStringByName("note");
				nPosition = oQuery.FieldGetIntByName("position");
				oQuery.Close();
				return true;
			} else {
				oQuery.Close();
				return false;
			}
		}

		/// <summary>
		/// Writes the image to a temporary JPEG, reads it back into aImageData so the cached bytes
		/// match the new data, and overwrites the image column of the row uID. A failed temp-file
		/// delete shows a message but does not change the result.
		/// </summary>
		public virtual bool UpdateImage(FabPaintLib oImg) {
			// updates the picture in the database
			string cImgFile = "";
			FileStream oFStream;
			SQLQuery oQuery;
			bool lRetVal;
			int nLen;
			cImgFile = global::Library.Functions.TempFile("jpg");
			oImg.SaveAsJPEG(cImgFile);
			try {
				oFStream = File.OpenRead(cImgFile);
			} catch (System.Exception exc) {
				global::Library.Functions.DebugOutput((__Usual)exc.Message, (__Usual)cImgFile);
				return false;
			}
			// The checked cast throws OverflowException for files longer than int.MaxValue bytes
			// instead of truncating the length.
			nLen = checked((int)oFStream.Length);
			aImageData = new byte[nLen];
			oFStream.Read(aImageData, 0, nLen);

			__Usual uImageData = __Usual.op_Implicit((object)aImageData);
			oQuery = new SQLQuery(oProject.Connection, "UPDATE " + _cTable + " SET " + _cImageAtt + "=? WHERE id=?", new __Array(new __Usual[] { uImageData, uID }), (__Usual)false);

			lRetVal = oQuery.Success;

			// The read stream is closed before FErase, because an open handle would keep the file
			// from being deleted.
			oFStream.Close();
			if (!VulcanRTFuncs.Functions.FErase(cImgFile)) {
				new Vulcan.VO.ErrorBox(__Usual._NIL, (__Usual)(Languages.Language.GetLang("LANG_ERROR_WHILE_DELETING_TEMPORARY_FILE") + "\r\n" + VulcanRTFuncs.Functions.DosErrString(VulcanRTFuncs.Functions.FError()))).Show();
			}
			oQuery.Close();
			return lRetVal;
		}

		public virtual bool InsertBitmap(Bitmap oBitmap, __Usual oItemID) {
			MemoryStream oMStream = new MemoryStream();
			int nLen;
			byte[] aFile;

			oBitmap.Save(oMStream, ImageFormat.Jpeg);

			// Saving leaves the stream position at its end; without rewinding, the following Read
			// would copy nothing.
			oMStream.Position = 0;
			nLen = checked((int)oMStream.Length);
			aFile = new byte[nLen];
			oMStream.Read(aFile, 0, nLen);
			oMStream.Close();
			return _SaveImage(aFile, oItemID);
		}

		// inserts the image specified into the database
		[ClipperCallingConvention(new string[] { "cFileName", "uItemID" })]
		public virtual bool InsertImage(params __Usual[] args) {
			__Usual cFileName = __Usual._NIL;
			__Usual uItemID = __Usual._NIL;
			if (args != null && args.Length > 0) {
				cFileName = args[0];
				if (args.Length > 1) {
					uItemID = args[1];
				}
			}
			FileStream oFStream;
			int nLen;
			byte[] aFile;
			FabPaintLib oImg;
			string cImgFile = "";
			bool lDeleteFile = false;

			__Usual uSelf = __Usual.op_Implicit((object)this);
			oImg = new FabPaintLib(cFileName, uSelf);
			if (!oImg.IsValid) {
				return false;
			}
			// The size comes from the ExportImageSize preference, defaulting to nMaxHeight (800).
			// The returned flag tells whether cImgFile must be erased afterwards.
			lDeleteFile = Frontend.Infrastructure.Images.ImageDownsizer.DownSizeAndSave((string)cFileName, (int)oProject.AppData.GetPreference(Desktop.Common.Registry.Registry.Key.ExportImageSize.RegistryKey, nMaxHeight), out cImgFile);

			try {
				oFStream = File.OpenRead(cImgFile);
			} catch (System.Exception exc) {
				global::Library.Functions.DebugOutput((__Usual)exc.Message, (__Usual)cImgFile);
				new Vulcan.VO.ErrorBox(__Usual._NIL, (__Usual)exc.Message).Show();
				return false;
			}
			nLen = checked((int)oFStream.Length);
			aFile = new byte[nLen];
			oFStream.Read(aFile, 0, nLen);

			if (!_SaveImage(aFile, uItemID)) {
				return false;
			}

			oFStream.Close();

			if (lDeleteFile) {
				if (!VulcanRTFuncs.Functions.FErase(cImgFile)) {
					new Vulcan.VO.ErrorBox(__Usual._NIL, (__Usual)(Languages.Language.GetLang("LANG_ERROR_WHILE_DELETING_TEMPORARY_FILE") + "\r\n" + VulcanRTFuncs.Functions.DosErrString(VulcanRTFuncs.Functions.FError()))).Show();
				}
			}
			// Refreshes time, user, note and position from the row just inserted, using the uID
			// that _SaveImage assigned.
			Load();
			return true;
		}

		/// <summary>
		/// Returns null when uID is empty, when the query fails or when it finds no row.
		/// </summary>
		protected virtual byte[] GetBytesFromDb() {
			SQLQuery oQuery;
			byte[] aFile;

			aFile = null;

			if (!VulcanRTFuncs.Functions.Empty(uID)) {
				oQuery = new SQLQuery(oProject.Connection, "SELECT " + _cImageAtt + " FROM " + _cTable + " WHERE id=?", new __Array(new __Usual[] { uID }), (__Usual)false);
				if (oQuery.Success && !oQuery.EOF) {
					aFile = (byte[])__Usual.ToObject(oQuery.FieldGet(1));
				}
				oQuery.Close();
			}
			return aFile;
		}

		// deletes the image everywhere
		[ClipperCallingConvention(new string[] { })]
		public virtual bool Delete(params __Usual[] args) {
			SQLQuery oQuery;
			bool lSuccess;
			// Removes only the database row; cached bytes in aImageData are kept.
			oQuery = new SQLQuery(oProject.Connection, "DELETE FROM " + _cTable + " WHERE id=? ", new __Array(new __Usual[] { uID }), (__Usual)false);
			lSuccess = oQuery.Success;
			oQuery.Close();

			return lSuccess;
		}

		/// <summary>
		/// Writes only note and position, and only after a setter changed one of them. The flag is
		/// cleared whatever the result, and with no change it returns true without a query.
		/// </summary>
		public virtual bool Save() {
			bool lRetVal = true;
			SQLQuery oQuery;
			if (lHasChanged) {
				oQuery = new SQLQuery(oProject.Connection, "UPDATE " + _cTable + " SET note=?, position=? WHERE id=?", new __Array(new __Usual[] { (__Usual)cNote, (__Usual)nPosition, uID }), (__Usual)true);
				lRetVal = oQuery.Success;
				oQuery.Close();
				lHasChanged = false;
			}
			return lRetVal;
		}

		// gets the image data from the database and parses it into a bitmap
		public virtual Bitmap Bitmap {
			get {
				return GetBitmap();
			}
		}

		/// <summary>
		/// Fetches the bytes on first use and returns null only when none exist. Bytes that fail to
		/// decode give a drawn placeholder instead.
		/// </summary>
		private Bitmap GetBitmap() {
			MemoryStream oMStream;

			if (!lImageDataLoaded) {
				aImageData = GetBytesFromDb();
				lImageDataLoaded = true;
			}

			if (aImageData == null) {
				return null;
			}
			// first convert it into a stream ...
			oMStream = new MemoryStream(aImageData.Length);

			oMStream.Write(aImageData, 0, aImageData.Length);
			oMStream.Position = 0;
			// then into a bitmap:

			Bitmap oBitmap = null;
			Bitmap oRetval = null;
			try {
				oBitmap = new Bitmap(oMStream);
				// GDI+ needs the source stream alive for the lifetime of a stream-based Bitmap.
				// The copy detaches from it, so the stream and the first bitmap can be released in
				// finally.
				oRetval = new Bitmap(oBitmap);
			} catch (ArgumentException argExc) {
				new Vulcan.VO.ErrorBox(__Usual._NIL, (__Usual)(Languages.Language.GetLang("LANG_COULD_NOT_OPEN_IMAGE_BECAUSE_OF_INVALID_DATA") + Environment.NewLine + Environment.NewLine + Languages.Language.GetLang("LANG_DETAILS") + ": GetBitmap Exception: " + argExc.Message)).Show();
			} catch (OutOfMemoryException outOfMemoryException) {
				new Vulcan.VO.ErrorBox(__Usual._NIL, (__Usual)(Languages.Language.GetLang("LANG_COULD_NOT_OPEN_IMAGE_BECAUSE_OF_INVALID_DATA") + Environment.NewLine + Environment.NewLine + Languages.Language.GetLang("LANG_DETAILS") + ": GetBitmap Exception: " + outOfMemoryException.Message)).Show();
			} finally {
				if (oBitmap != null) {
					oBitmap.Dispose();
				}
				oMStream.Close();
			}
			if (oRetval == null) {
				// Placeholder of 150 by 100 pixels: white with a black border and both diagonals,
				// so callers still get something to show.
				oRetval = new Bitmap(150, 100);
				Graphics oGraphics = Graphics.FromImage(oRetval);
				Pen oPen = new Pen(Color.Black, 2.0f);

				oGraphics.Clear(Color.White);
				oGraphics.DrawRectangle(oPen, 0, 0, 150, 100);
				oGraphics.DrawLine(oPen, 0, 0, 150, 100);
				oGraphics.DrawLine(oPen, 0, 100, 150, 0);
				oGraphics.Dispose();
			}

			return oRetval;
		}

		/// <summary>
		/// Returns null when there are no bytes or conversion fails. Otherwise it goes Bitmap to
		/// GDI bitmap handle to FabPaintLib and returns a copy before destroying the intermediate
		/// image.
		/// </summary>
		public virtual unsafe FabPaintLib GetImage() {
			try {
				Bitmap oBitmap = GetBitmap();
				if (oBitmap != null) {
					FabPaintLib oImage = new FabPaintLib();

					IntPtr img = oBitmap.GetHbitmap();
					if (!oImage.CreateFromHBitmap((void*)img)) {
						new Vulcan.VO.ErrorBox(__Usual._NIL, (__Usual)"DBItemPicture:GetImage Invalid picture").Show();
						return null;
					}
					// The handle from GetHbitmap belongs to the caller and is freed with
					// DeleteObject once FabPaintLib has built its own image from it.
					VulcanVOWin32APILibrary.Functions.DeleteObject((void*)img);
					oBitmap.Dispose();

					FabPaintLib oRetVal = oImage.Copy(0);
					oImage.Destroy();

					return oRetVal;
				}
			} catch (ExternalException expT) {
				new Vulcan.VO.ErrorBox(__Usual._NIL, (__Usual)(Languages.Language.GetLang("LANG_COULD_NOT_OPEN_IMAGE_BECAUSE_OF_INVALID_DATA") + Environment.NewLine + Environment.NewLine + Languages.Language.GetLang("LANG_DETAILS") + ": GetImage Exception: " + expT.Message)).Show();
			}

			return null;
		}

		public virtual bool Editable {
			get { return lEditable; }
			set { lEditable = value; }
		}

		public virtual string Note {
			get {
				return cNote;
			}
			set {
				// Marks the picture changed only when the text differs by StrEquals, so assigning
				// the same note does not cause a Save.
				if (!global::Library.Functions.StrEquals(value, cNote)) {
					cNote = value;
					lHasChanged = true;
				}
			}
		}

		public virtual int Position {
			get {
				return nPosition;
			}
			set {
				// Same change tracking as Note: only a different value sets lHasChanged.
				if (value != nPosition) {
					nPosition = value;
					lHasChanged = true;
				}
			}
		}

		/// <summary>
		/// Formatted date-time string filled by Load or the constructor; there is no setter.
		/// </summary>
		public virtual string Time {
			get {
				return cTime;
			}
		}

		public virtual string User {
			get {
				return cUser;
			}
		}
	}
}
