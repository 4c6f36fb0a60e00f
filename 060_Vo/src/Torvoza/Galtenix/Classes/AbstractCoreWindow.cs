/*
 * Tracks unsaved edits in a data window and asks the user before it closes. Checkbox clicks,
 * date/time changes, edit changes and list box selections all lead to ValuesCanged. ValuesCanged
 * sets lChanged once, appends an edited marker to the caption and sends EDITED to the owner if the
 * owner has that method. QueryClose reads lChanged and, depending on the user's answer, calls
 * Save. Save saves the DBRecord in oItem, calls UpdateLastChanged, clears the flag, sends NOTIFY
 * with sNotifyMethod to the owner and restores the caption from cCaptionText. While
 * lFillingLastChangedInfo is true, edit changes are not counted as edits.
 */
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using VulcanRTFuncs;
using System.Runtime.InteropServices;



namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class AbstractCoreWindow : DataWindowDynamicNextPrevContainer
	{
		public AbstractCoreWindow(params Vulcan.__Usual[] args) : base(args) { }

		/// <summary>
		/// Record edited by this window. Save casts it to DBRecord, so it must be one before Save
		/// runs.
		/// </summary>
		protected DBItem oItem;
		/// <summary>
		/// Caption that Save restores after a save, which removes the edited marker that
		/// ValuesCanged appended.
		/// </summary>
		protected string cCaptionText;
		/// <summary>
		/// Symbol passed to the owner as the NOTIFY argument after a save that clears the changed
		/// flag.
		/// </summary>
		protected __Symbol sNotifyMethod;
		/// <summary>
		/// When true, EditChange skips ValuesCanged, so text changes made while it is set do not
		/// mark the window as changed.
		/// </summary>
		protected bool lFillingLastChangedInfo;
		//===================================================================================
		[ClipperCallingConvention(new string[] { })]
		public  override void AbortChanges(params __Usual[] a)
		{
			// Only the flag is cleared. The caption keeps any edited marker until Save or another
			// caption assignment replaces it.
			lChanged = false;
		}
		//===================================================================================
		[ClipperCallingConvention(new string[] { "oControlEvent" })]
		public override __Usual ButtonClick(params __Usual[] a)
		{
			__Usual retvalue;
			__Usual oControlEvent;
			if (a != null && a.Length > 0)
			{
				oControlEvent = a[0];
			}
			else
			{
				oControlEvent = __Usual._NIL;
			}
            __Usual[] __Usual1 = new __Usual[]
            {
                oControlEvent
            };
			// The base handler runs first. The checkbox test after it only decides whether the
			// click marks the window as changed.
			base.ButtonClick(__Usual1);
			if((object)this != null)
			{
				// Events with a null Control are ignored. Only checkbox clicks count as edits;
				// clicks on other buttons do not.
				if (Functions.IVarGet(__Usual.ToObject(oControlEvent), "Control") != __Usual.op_Implicit((object)null))
				{
					if (true==Functions.IsInstanceOf(__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oControlEvent), "Control")), "CHECKBOX"))
					{
						__Usual[] __Usual2 = new __Usual[0];
						ValuesCanged(__Usual2);
					}
				}
			}
			retvalue=__Usual._NIL;
			return retvalue;

		}
		//===================================================================================
		[ClipperCallingConvention(new string[] { "oEvent" })]
		public  override __Usual DateTimeSelectionChanged(params __Usual[] a)
		{
			__Usual retvalue;
			__Usual oEvent;
			if (a != null && a.Length > 0)
			{
				oEvent = a[0];
			}
			else
			{
				oEvent = __Usual._NIL;
			}
            __Usual[] __Usual1 = new __Usual[]
            {
                oEvent
            };
			// Every date/time selection change counts as an edit.
			base.DateTimeSelectionChanged(__Usual1);
			if((object)this != null)
			{
				__Usual[] __Usual2 = new __Usual[0];
				ValuesCanged(__Usual2);
			}
			retvalue=__Usual._NIL;
			return retvalue;

		}
		//===================================================================================
		[ClipperCallingConvention(new string[] { "oControlEvent" })]
		public  override __Usual EditChange(params __Usual[] a)
		{
			__Usual retvalue;
			__Usual oControlEvent;
			if (a != null && a.Length > 0)
			{
				oControlEvent = a[0];
			}
			else
			{
				oControlEvent = __Usual._NIL;
			}
            __Usual[] __Usual1 = new __Usual[]
            {
                oControlEvent
            };
			base.EditChange(__Usual1);
			// Edit changes count as edits unless lFillingLastChangedInfo is set, so filling the
			// fields with lFillingLastChangedInfo set leaves lChanged alone.
			if(((object)this != null) && !lFillingLastChangedInfo)
			{
				__Usual[] __Usual2 = new __Usual[0];
				ValuesCanged(__Usual2);
			}
			retvalue=__Usual._NIL;
			return retvalue;

		}
		//===================================================================================
		public  override void FillData(DBItem oItem)
		{
		}
		//===================================================================================
		[ClipperCallingConvention(new string[] { })]
		public  override void FillLanguage(params __Usual[] a)
		{
		}
		//===================================================================================
		[ClipperCallingConvention(new string[] { "oCE" })]
		public  override __Usual ListBoxSelect(params __Usual[] a)
		{
			__Usual retvalue;
			__Usual oCE;
			if (a != null && a.Length > 0)
			{
				oCE = a[0];
			}
			else
			{
				oCE = __Usual._NIL;
			}
			// Any list box selection counts as an edit.
			if((object)this != null)
			{
				__Usual[] __Usual1 = new __Usual[0];
				ValuesCanged(__Usual1);
			}
			retvalue=__Usual._NIL;
			return retvalue;

		}
		//===================================================================================
		public  override bool HasChanged
		{
			// Reports the same flag that ValuesCanged sets and that Save and AbortChanges clear.
			get
			{
				bool lRet;
				lRet=lChanged;
				return lRet;

			}
		}
		//===================================================================================
		public override ListWindowCommon ListWindow
		{
			set
			{
			// An empty value, or one that is not a ListWindowCommon, is only reported to the
			// console. In that case oContainer is left as it was.
			if (Functions.Empty( __Usual.op_Implicit((object)value)))
			{
			Functions.QOut("AbstractCoreWindow:ListWindow oWin empty");
				
			}
			else
			{
			if ((Functions.IsInstanceOf(value, "LISTWINDOWCOMMON") ? 1 : 0)==0)
			{
			Functions.QOut("AbstractCoreWindow:ListWindow oWin not ListWindowCommon: ");
			Functions.QQOut(Functions.ClassName((object)value));
				
			}
			else
			{
			// A DBRecordListWindow gets the DBRecord next/prev container, and any other list
			// window gets the general one. Each assignment replaces the old container with a new
			// one.
			if (Functions.IsInstanceOf(value, "DBRECORDLISTWINDOW"))
			{
				this.oContainer=new DBRecordNextPrevContainer(__Usual.op_Implicit((object)this));
			}
			else
			{
				this.oContainer=new NextPrevContainer(__Usual.op_Implicit((object)this));
			}
			// The list window is handed to the new container, not stored on this window.
			oContainer.ListWindow=value;
			}
			}
			}
		}
		//===================================================================================
		[ClipperCallingConvention(new string[] { "oProject" })]
		public override __Usual New(params __Usual[] a)
		{
			__Usual retvalue;
			__Usual oProject;
			if (a != null && a.Length > 0)
			{
				oProject = a[0];
			}
			else
			{
				oProject = __Usual._NIL;
			}
			// Stores the project and returns the window itself.
			this.oProject = (Project)__Usual.ToObject(oProject);
			retvalue=__Usual.op_Implicit((object)this);
			return retvalue;

		}
		//===================================================================================
		[ClipperCallingConvention(new string[] { "oWindow", "iCtlID", "oServer", "uExtra" })]
		public override __Usual PostInit(params __Usual[] a)
		{
			__Usual retvalue;
			__Usual oWindow;
			__Usual iCtlID;
			__Usual oServer;
			__Usual uExtra;
			if (a != null && a.Length > 0)
			{
				oWindow = a[0];
				if (a.Length > 1)
				{
					iCtlID = a[1];
					if (a.Length > 2)
					{
						oServer = a[2];
						if (a.Length > 3)
						{
							uExtra = a[3];
						}
						else
						{
							uExtra = __Usual._NIL;
						}
					}
					else
					{
						oServer = __Usual._NIL;
						uExtra = __Usual._NIL;
					}
				}
				else
				{
					iCtlID = __Usual._NIL;
					oServer = __Usual._NIL;
					uExtra = __Usual._NIL;
				}
			}
			else
			{
				oWindow = __Usual._NIL;
				iCtlID = __Usual._NIL;
				oServer = __Usual._NIL;
				uExtra = __Usual._NIL;
			}
            __Usual[] __Usual1 = new __Usual[]
            {
                oWindow,
                iCtlID,
                oServer,
                uExtra
            };
			// Base initialisation runs first. Only then is the window centred, its language texts
			// filled and its icon set.
			base.PostInit(__Usual1);

            __Usual[] __Usual2 = new __Usual[]
            {
                __Usual.op_Implicit((object)this)
            };
			global::Library.Functions.CenterWin(__Usual2);
            __Usual[] __Usual3 = new __Usual[0];
			// FillLanguage does nothing in this class, so any texts come from an override.
			FillLanguage(__Usual3);
			this.Icon = __Usual.op_Implicit((object)new ICONROFUS());
			retvalue=__Usual.op_Implicit((object)this);
			return retvalue;

		}
		//===================================================================================
		[ClipperCallingConvention(new string[] { })]
		public override __Usual QueryClose(params __Usual[] a)
		{
			__Usual retvalue;
			int nResult;
            __Usual[] __Usual1 = new __Usual[0];
			// The base result is discarded; only lChanged decides the outcome here.
			base.QueryClose(__Usual1);
			if (lChanged)
			{
				// The question is asked only when there are unsaved edits. Answer 1 saves and
				// closes only if the save succeeds, answer 2 closes without saving, and answer 3
				// keeps the window open. Any other value falls through and allows the close.
				nResult=global::Library.Functions.YesNoCancelBox(Language.Language.GetLang("LANG_DATA_CHANGED_CAPTION"), Language.Language.GetLang("LANG_DATA_CHANGED_DESC"), (Window)this);
				if (nResult == 1)
				{
                    __Usual[] __Usual2 = new __Usual[0];
					// Close proceeds only when Save succeeded.
					retvalue=(__Usual)Save(__Usual2);
					return retvalue;
				}
				if (nResult == 2)
				{
					retvalue=(__Usual)true;
					return retvalue;
				}
				if (nResult == 3)
				{
					retvalue=(__Usual)false;
					return retvalue;
				}
			}
			retvalue=(__Usual)true;
			return retvalue;

		}
		//===================================================================================
		[ClipperCallingConvention(new string[] { })]
		public  override bool Save(params __Usual[] a)
		{
			bool retvalue;
			bool retc;
			// A failed record save shows an error and returns false, keeping the flag set.
			if ((!((DBRecord)oItem).Save() ? 1 : 0) != 0)
			{
				global::Library.Functions.ErrorMsgBox(Language.Language.GetLang("LANG_ERROR"), Language.Language.GetLang("LANG_NOT_SAVED"), (Window)this);
				return false;
			}
		    __Usual[] __Usual1 = new __Usual[0];
			// UpdateLastChanged runs after every successful record save, even when lChanged is
			// false.
			UpdateLastChanged(__Usual1);

			if (lChanged)
			{
				lChanged=false;
				retc=true;
				// The owner is notified only if it has a NOTIFY method and the saved record's ID
				// is not empty. The arguments sent are sNotifyMethod and the item.
				if (Functions.IsMethod(__Usual.ToObject(Owner), "NOTIFY") && !Functions.Empty((__Usual)((DBRecord)oItem).ID))
				{
					Functions.Send(new __Usual[]{Owner, (__Usual)new __Symbol("NOTIFY"), (__Usual)sNotifyMethod, __Usual.op_Implicit((object)oItem)});
				}
			}
			else
			{
				// A successful record save with no pending edits still returns false.
				retc=false;
			}
			// Restoring cCaptionText removes the edited marker that ValuesCanged appended.
			Caption=(__Usual)cCaptionText;
			retvalue=retc;
			return retvalue;

		}
		//===================================================================================
		[ClipperCallingConvention(new string[] { })]
		public  override void UpdateLastChanged(params __Usual[] a)
		{
		}
		//===================================================================================
		[ClipperCallingConvention(new string[] { })]
		public  override void ValuesCanged(params __Usual[] a)
		{
			// Because of this guard, the marker is appended and EDITED is sent only on the first
			// edit after a save or abort. For example, three keystrokes append the marker once,
			// not three times.
			if (!lChanged)
			{
				lChanged=true;
				Caption=((Window)this).Caption + (__Usual)Language.Language.GetLang("LANG_DATA_EDITED");
				if (Functions.IsMethod(__Usual.ToObject(Owner), "EDITED"))
				{
                    __Usual[] __Usual1 = new __Usual[]
                    {
                        Owner,
                        (__Usual)new __Symbol("EDITED")
                    };
                    Functions.Send(__Usual1);
				}
			}
		}
		//===================================================================================

	}
}
