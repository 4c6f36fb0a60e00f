/*
 * Tracks unsaved edits for a window that edits one database record and decides what happens to
 * them on save or close. Edit, checkbox, date-time and list-box events all funnel into
 * ValuesCanged. ValuesCanged sets lChanged, appends an edited marker to the caption and sends
 * EDITED to the owner. Save writes oItem, clears lChanged, restores cCaptionText and sends NOTIFY
 * to the owner. QueryClose asks whether to keep pending changes. PostInit centres the window,
 * fills language texts through the FillLanguage hook and sets the icon.
 */
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using VulcanRTFuncs;

namespace Vo.ProjectLibrary
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	 public  class AbstractCoreWindow: DataWindowDynamicNextPrevContainer{

		/// <summary>
		/// Save casts this to DBRecord, so it must hold a DBRecord before Save runs.
		/// </summary>
		protected	DBItem oItem;

		/// <summary>
		/// Save assigns this caption after every successful write, which removes the edited marker;
		/// subclasses must set it.
		/// </summary>
		protected	string cCaptionText;

		/// <summary>
		/// After a successful save, this symbol is the first argument sent with the owner's NOTIFY
		/// call, followed by the record.
		/// </summary>
		protected	__Symbol sNotifyMethod;

		/// <summary>
		/// While true, EditChange does not mark the window changed, so code can fill edit controls
		/// without it counting as a user edit.
		/// </summary>
		protected	bool lFillingLastChangedInfo;

		[ClipperCallingConvention(new string[] { })]
		 public 		virtual		void 			AbortChanges(params __Usual[] arguments)
		{
			// Only the flag is cleared; the caption marker stays and the owner is not told.
			lChanged = false;
		}

		virtual	public  bool			HasChanged
		{
			get
			{
				 bool retValue;
				retValue = lChanged;
				return retValue;
			}
		}

		[ClipperCallingConvention(new string[] { })]
		 public 		override		__Usual			QueryClose(params __Usual[] arguments)
		{
			// The base result is discarded, so only lChanged and the dialog answer decide whether
			// the window closes.
			base.QueryClose();
			if ( lChanged )
			{
				// Yes (1) closes only if Save returns true; No (2) closes and drops the edits;
				// Cancel (3) keeps the window open; any other answer falls through to true.
				switch (   global::Library.Functions.YesNoCancelBox(Languages.Language.GetLang("LANG_DATA_CHANGED_CAPTION"), Languages.Language.GetLang("LANG_DATA_CHANGED_DESC"), (Window)this)  )
				{
				 //YES
				case  1:
					// Closing proceeds only when Save succeeded.
					return (__Usual)Save();
				 //  NO
				case  2:
					return (__Usual)true;
				 //CANCEL
				case  3:
					return (__Usual)false;
				}
			}
			return (__Usual)true;
		}

		[ClipperCallingConvention(new string[] { "oControlEvent" })]
		 public 		override		__Usual			ButtonClick(params __Usual[] arguments)
		{
			 __Usual oControlEvent = default(__Usual);
			if ( arguments != null && arguments.Length > 0 ){
				oControlEvent = arguments[0];
			}
			base.ButtonClick(oControlEvent);
			if ( ! (  this == null  )  )
			{
				// Among button clicks, only checkbox clicks count as edits.
				if (  Functions.IVarGet(__Usual.ToObject(oControlEvent), "Control")  != __Usual._NIL  )
				{
					if (   Functions.IsInstanceOf(  __Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oControlEvent), "Control")) , "CHECKBOX"))
					{
						this.ValuesCanged();
					}
				}
			}
			return __Usual._NIL;
		}

		[ClipperCallingConvention(new string[] { "oEvent" })]
		 public 		override		__Usual			DateTimeSelectionChanged(params __Usual[] arguments)
		{
			 __Usual oEvent = default(__Usual);
			if ( arguments != null && arguments.Length > 0 ){
				oEvent = arguments[0];
			}
			base.DateTimeSelectionChanged(oEvent);
			if ( ! (  this == null  )  )
			{
				this.ValuesCanged();
			}
			return __Usual._NIL;
		}

		[ClipperCallingConvention(new string[] { "oControlEvent" })]
		 public 		override		__Usual			EditChange(params __Usual[] arguments)
		{
			 __Usual oControlEvent = default(__Usual);
			if ( arguments != null && arguments.Length > 0 ){
				oControlEvent = arguments[0];
			}
			base.EditChange(oControlEvent);
			if (  this != null && !lFillingLastChangedInfo  )
			{
				this.ValuesCanged();
			}
			return __Usual._NIL;
		}

		[ClipperCallingConvention(new string[] { "oCE" })]
		 public 		override		__Usual			ListBoxSelect(params __Usual[] arguments)
		{
			 __Usual oCE = default(__Usual);
			if ( arguments != null && arguments.Length > 0 ){
				oCE = arguments[0];
			}
			// This handler marks the window changed without forwarding the event to the base
			// class.
			if (  this != null  )
			{
				this.ValuesCanged();
			}
			return __Usual._NIL;
		}

		 /// <summary>
		 /// Hook for subclasses; empty here.
		 /// </summary>
		 public 		virtual		void 			FillData(DBItem oItem)
		{
			return;
		}

		[ClipperCallingConvention(new string[] { })]
		 public 		virtual		void 			FillLanguage(params __Usual[] arguments)
		{
			return;
		}

		override	public  Vo.Library.ListWindowCommon		ListWindow
		{
			set
			{
				// An empty or wrongly typed value is only reported on the console and leaves
				// oContainer as it was.
				if (   Functions.Empty(value)   )
				{
					Functions.QOut((__Usual)"AbstractCoreWindow:ListWindow oWin empty");
				}
				else
				if (   !  Functions.IsInstanceOf(value, "LISTWINDOWCOMMON")  )
				{
					Functions.QOut((__Usual)"AbstractCoreWindow:ListWindow oWin not ListWindowCommon: ");
					Functions.QQOut(    (__Usual)Functions.ClassName(value)	);
				}
				else
				{
					// A DBRecordListWindow gets a record-aware container, any other
					// ListWindowCommon a plain one; each assignment builds a new container.
					if (  Functions.IsInstanceOf(value, "DBRECORDLISTWINDOW")  )
					{
						this.oContainer = new DBRecordNextPrevContainer(this);
					}
					else
					{
						this.oContainer = new NextPrevContainer(this);
					}
					oContainer.ListWindow	= value;
				}
			}
		}

		[ClipperCallingConvention(new string[] { })]
		 public 		virtual		void 			UpdateLastChanged(params __Usual[] arguments)
		{
			return;
		}

		[ClipperCallingConvention(new string[] { "oProject" })]
		 public 		virtual		__Usual			New(params __Usual[] arguments)
		{
			 __Usual oProject = default(__Usual);
			if ( arguments != null && arguments.Length > 0 ){
				oProject = arguments[0];
			}
			this.oProject	= (Project)__Usual.ToObject(oProject);
			return this;
		}

		[ClipperCallingConvention(new string[] { "oWindow", "iCtlID", "oServer", "uExtra" })]
		 public 		override		__Usual			PostInit(params __Usual[] arguments)
		{
			 __Usual oWindow = default(__Usual);
			 __Usual iCtlID = default(__Usual);
			 __Usual oServer = default(__Usual);
			 __Usual uExtra = default(__Usual);
			if ( arguments != null && arguments.Length > 0 ){
				oWindow = arguments[0];
				if ( arguments.Length > 1 ){
					iCtlID = arguments[1];
					if ( arguments.Length > 2 ){
						oServer = arguments[2];
						if ( arguments.Length > 3 ){
							uExtra = arguments[3];
						}
					}
				}
			}
			// Base PostInit runs first so the controls exist before centring and FillLanguage.
			base.PostInit(oWindow, iCtlID, oServer, uExtra);
			global::Library.Functions.CenterWin(this);
			FillLanguage();
			this.Icon	= new Vo.Library.ICONROFUS();
			return this;
		}

		[ClipperCallingConvention(new string[] { })]
		 public 		virtual		bool			Save(params __Usual[] arguments)
		{
			// A failed save shows an error and returns false: lChanged stays set, the owner is
			// not notified and the caption keeps its edited marker.
			if (   ! ((DBRecord)oItem).Save()  )
			{
				global::Library.Functions.ErrorMsgBox(Languages.Language.GetLang("LANG_ERROR"), Languages.Language.GetLang("LANG_NOT_SAVED"), (Window)this);
				return false;
			}
			// Runs after every successful write, even when nothing was marked changed.
			this.UpdateLastChanged();
			 bool retValue;
			// Returns true only when there were unsaved edits; saving an unchanged record succeeds
			// but returns false.
			if ( lChanged )
			{
				lChanged	= false;
				retValue	= true;
				// The owner is notified only if it has a NOTIFY method and the saved record has a
				// non-empty ID.
				if (   Functions.IsMethod(__Usual.ToObject(this.Owner), "NOTIFY") && !Functions.Empty((__Usual)((DBRecord)oItem).ID)  )
				{
					Functions.Send(this.Owner, (__Usual)new __Symbol("NOTIFY"), (__Usual)sNotifyMethod, __Usual.op_Implicit(oItem));
				}
			}
			else
			{
				retValue	= false;
			}
			this.Caption	= (__Usual)cCaptionText;
			return retValue;
		}

		[ClipperCallingConvention(new string[] { })]
		 public 		virtual		void 			ValuesCanged(params __Usual[] arguments)
		{
			// The marker is appended and EDITED sent only on the first edit, so further edits
			// don't stack suffixes until Save clears the flag.
			if (  !  lChanged  )
			{
				lChanged = true;
				this.Caption = ((Window)this).Caption + (__Usual)Languages.Language.GetLang("LANG_DATA_EDITED");
				if (   Functions.IsMethod(__Usual.ToObject(this.Owner), "EDITED")   )
				{
					Functions.Send(this.Owner, (__Usual)new __Symbol("EDITED"));
				}
			}
			return;
		}

	}

}
