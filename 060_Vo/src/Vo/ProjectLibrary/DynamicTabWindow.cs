/*
 * Hosts a DynamicTabDialog in pane nPane of a next/previous split window and routes item loading,
 * saving and close queries through it. Items arrive through FillDataSavingFirst, either as an id
 * resolved by CreateDbItemFromId or as a DBItem. Load may first ask to save, then puts the item
 * into the field data manager and hands that manager to the dialog. EDITED and SAVED notifications
 * toggle lEdited and a caption suffix, and _QuerySave prompts only while lEdited is set. Redraw
 * throws the dialog away and rebuilds it, reloading the current item and reapplying read-only
 * state and the selected flag page.
 */
using Vulcan;
using Vulcan.VO;

namespace Vo.ProjectLibrary
{
	public class DynamicTabWindow : NextPrevSplitWindow
	{
		/// <summary>
		/// VO's Init(oOwner, oProject, ...): the tab dialog (pane 1, as Redraw remakes it) over the whole canvas,
		/// drawn with the default drawer properties. The window cache its pages are drawn from, the field data
		/// manager and whether the button pane is drawn are the subclass's.
		/// </summary>
		public DynamicTabWindow(params Vulcan.__Usual[] args) : base(args)
		{
			oTabDialog = new DynamicTabDialog(__Usual.op_Implicit(this), __Usual.op_Implicit(oProject));
			oTabWindowDrawerProperties = new TabWindowDrawerProperties();
			nPane = 1;
			// Read once here and passed to DrawTabs on every draw, so it holds the canvas height
			// as it was at construction.
			nTabControlHeight = (int)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Height");
		}

		protected DynamicTabDialog oTabDialog;
		/// <summary>
		/// Set by the EDITED notification and cleared by SAVED; while it is set the caption carries
		/// the edited suffix.
		/// </summary>
		protected bool lEdited;
		/// <summary>
		/// Kept so that Redraw can reapply it to the freshly created dialog.
		/// </summary>
		protected bool lIsReadOnly;
		/// <summary>
		/// While null, _QuerySave lets everything proceed without asking and Load returns false.
		/// </summary>
		protected Torvoza.Galtenix.Classes.FieldDataManager oFieldDataManager;
		protected Torvoza.Galtenix.ProjectLibrary.IDynamicCacheFilter oDynamicCacheFilter;
		protected Domain.DynGui.WindowCache oWindowCache;
		protected TabWindowDrawerProperties oTabWindowDrawerProperties;
		protected bool lDrawButtonPane;
		protected int nTabControlHeight;
		protected int nPane;

		/// <summary>
		/// Returns true when the current item may be left. A missing data manager or an unedited
		/// window counts as result 0. Box result 1 saves and returns the result of Save, 2 proceeds
		/// without saving, and 3 refuses.
		/// </summary>
		public virtual bool _QuerySave(params __Usual[] _p)
		{
			int cReturn;

			if (oFieldDataManager == null)
				return true;

			if (lEdited)
			{
				SetFocus();
				cReturn = global::Library.Functions.YesNoCancelBox(Languages.Language.GetLang("LANG_DATA_CHANGED_CAPTION"), Languages.Language.GetLang("LANG_DATA_CHANGED_DESC"), this);
			}
			else
				cReturn = 0;

			if (cReturn == 0)
				return true;

			if (cReturn == 1)
			{
				return Save();
			}

			if (cReturn == 2)
			{
				// Clears the edited mark and the caption suffix without saving, so the discarded
				// changes are not asked about again.
				Notify((__Usual)new __Symbol("SAVED"));
				return true;
			}

			if (cReturn == 3)
				return false;

			global::Library.Functions.ErrorMsgBox("", "DynamicTabDialog:_QuerySave() - Unknown error: " + VulcanRTFuncs.Functions.AsString(cReturn), this);
			return false;
		}



		/// <summary>
		/// The default shows an error and returns null, so FillDataSavingFirst called with an id
		/// also fails with its own error unless a subclass overrides this.
		/// </summary>
		public virtual Torvoza.Galtenix.Classes.DBItem CreateDbItemFromId(int nId)
		{
			global::Library.Functions.ErrorMsgBox("", "DynamicTabWindow:CreateDbItemFromId() Must be overwritten by all windows navigating on ListWindows.", this);
			Torvoza.Galtenix.Classes.DBItem oReturn = null;
			return oReturn;
		}

		public virtual unsafe void Redraw(params __Usual[] _p)
		{
			string cFlagNo = "";

			global::Library.Functions.ShowWaitCursor();

			// Painting is locked while the old dialog is ended and the new one drawn and loaded;
			// the lock is released near the end.
			VulcanVOWin32APILibrary.Functions.LockWindowUpdate(Handle());

			// Only a flag page has a flag number; it is remembered so the same flag can be
			// reselected on the rebuilt dialog.
			if (VulcanRTFuncs.Functions.IsInstanceOfUsual(oTabDialog.TabControl.SelectedTabPage, "DYNAMICFLAGWINDOW"))
				cFlagNo = ((DynamicFlagWindow) __Usual.ToObject(oTabDialog.TabControl.SelectedTabPage)).FlagNo;

			oTabDialog.EndDialog(1);

			oTabDialog = new DynamicTabDialog(__Usual.op_Implicit(this), __Usual.op_Implicit(oProject));
			DrawDynamicTabDialog();
			// lSavingFirst is false so a redraw never prompts to save, and forced reload fills the
			// new dialog even though the item is unchanged.
			Load(oFieldDataManager.Item, false, true);
			oTabDialog.SetReadOnly(lIsReadOnly);

			if (!VulcanRTFuncs.Functions.Empty(cFlagNo))
			{
				oTabDialog.SelectFlag(cFlagNo);
			}

			VulcanVOWin32APILibrary.Functions.LockWindowUpdate(null);

			global::Library.Functions.ShowNormalCursor();
		}

		public virtual void DrawDynamicTabDialog(params __Usual[] _p)
		{
			this.SetPaneClient((this.oTabDialog), nPane);

			oTabDialog.DynamicCacheFilter = oDynamicCacheFilter;
			oTabDialog.DrawTabs(oWindowCache, oTabWindowDrawerProperties, nTabControlHeight, lDrawButtonPane);
		}

		public virtual Torvoza.Galtenix.ProjectLibrary.IDynamicCacheFilter DynamicCacheFilter
		{
			// Setting the filter rebuilds the whole dialog at once, because DrawDynamicTabDialog
			// applies the filter only when it draws.
			set { oDynamicCacheFilter = value; Redraw(); }
			get { return oDynamicCacheFilter; }
		}

		public override void EnableAccelerators(params __Usual[] _p)
		{
			Accelerator = new _Accelerator(9);
		}

		/// <summary>
		/// Stored as well as forwarded so that Redraw can restore it on the new dialog.
		/// </summary>
		public virtual void SetReadOnly(bool lValue)
		{
			lIsReadOnly = lValue;
			oTabDialog.SetReadOnly(lValue);
		}

		/// <summary>
		/// A numeric value goes through CreateDbItemFromId and a DBItem is used as it is. Any other
		/// value, or a null result, shows an error and returns false. The item is then loaded with
		/// a save query and a forced reload.
		/// </summary>
		public override bool FillDataSavingFirst(__Usual xin)
		{
			Torvoza.Galtenix.Classes.DBItem oItem = null;

			if (VulcanRTFuncs.Functions.IsNumeric(xin))
			{
				oItem = CreateDbItemFromId((int) xin);
			}
			else if (VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(xin), "DBITEM"))
			{
				oItem = (Torvoza.Galtenix.Classes.DBItem) __Usual.ToObject(xin);
			}

			if (oItem == null)
			{
				global::Library.Functions.ErrorMsgBox("", "DynamicTabWindow:FillDataSavingFirst() - Unable to fill item: " + VulcanRTFuncs.Functions.AsString(xin), this);
				return false;
			}
			return Load((oItem), true, true);
		}

		public virtual bool Load(Torvoza.Galtenix.Classes.DBItem oItem, bool lSavingFirst, bool lForceReload)
		{
			// The save query comes first, so a refusal or a failed save returns false before the
			// data manager's item changes.
			if (lSavingFirst)
			{
				if (!_QuerySave())
				return false;

			}

			if (oFieldDataManager == null || oItem == null)
			return false;

			DisableEnableToolBarItems();
			oFieldDataManager.Item = oItem;

			return oTabDialog.Load(oFieldDataManager, lForceReload);
		}

		public override __Usual MenuCommand(params __Usual[] _p)
		{
			__Usual oEvent = _p==null || _p.Length<1 ? __Usual._NIL : _p[0];
			// The base handles every command first; only item ids 1123 and 1124 are handled here,
			// calling SelectNextFlag with true and false respectively.
			base.MenuCommand(oEvent);

			if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "ItemId") == 1123)
			{
				oTabDialog.SelectNextFlag(true);

			}
			else if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "ItemId") == 1124)
			{
				oTabDialog.SelectNextFlag(false);
			}

			return __Usual._NIL;
		}

		public override __Usual Notify(params __Usual[] _p)
		{
			__Usual sEvent = _p==null || _p.Length<1 ? __Usual._NIL : _p[0], uParam = _p==null || _p.Length<2 ? __Usual._NIL : _p[1];

			string cCaption = "";
			string cTmpCaption = "";

			// The !lEdited guard keeps the suffix from being appended twice on repeated EDITED
			// events.
			if (sEvent == (__Usual) new __Symbol("EDITED") && !lEdited)
			{
				cCaption = (string) Caption;
				cCaption = cCaption + Languages.Language.GetLang("LANG_DATA_EDITED");
				Caption = cCaption;
				lEdited = true;
			}
			else if (sEvent == (__Usual) new __Symbol("SAVED") && lEdited)
			{
				cTmpCaption = (string) Caption;
				// SubStr is 1-based and keeps the caption minus the suffix length: with a
				// 25-character caption and a 10-character suffix, the first 15 characters remain.
				cCaption = VulcanRTFuncs.Functions.SubStr(cTmpCaption, 1, cTmpCaption.Length - Languages.Language.GetLang("LANG_DATA_EDITED").Length);
				Caption = cCaption;
				lEdited = false;
			}

			return __Usual._NIL;
		}

		public override __Usual QueryClose(params __Usual[] _p)
		{
			__Usual oE = _p==null || _p.Length<1 ? __Usual._NIL : _p[0];

			// Both checks always run, so the save prompt still appears even when the base refuses
			// to close.
			bool lBaseClose = (bool) base.QueryClose(oE);
			bool lSaved = _QuerySave();

			return lBaseClose && lSaved;
		}

		/// <summary>
		/// SAVED is sent only when the dialog save succeeds, so a failed save keeps the edited mark.
		/// </summary>
		public virtual bool Save(params __Usual[] _p)
		{
			bool lReturn = oTabDialog.Save();
			if (lReturn)
				Notify((__Usual) new __Symbol("SAVED"));

			return lReturn;
		}
	}
}
