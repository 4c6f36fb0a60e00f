/*
 * Presents a DBItem in a tabbed dialog and forwards load, save, read-only, drop and close requests
 * either to the current tab page or to every page. A page method is called by name only when the
 * page exposes it. Switching tabs through TabSelect or SelectNextTab selects the page and then
 * reloads the current item into it without forcing, with a wait cursor shown meanwhile. QueryClose
 * visits the pages in order and sets lQueryCloseDialog before asking a changed page to close.
 * LastQueryCloseDialogFired reports that flag and clears it.
 */
using System;
using System.Linq;
using Vulcan;
using Vulcan.VO;
using Vo.Library;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using System.Windows.Forms;
using Vo;
using Functions = VulcanRTFuncs.Functions;

#region DEFINEs

#endregion

namespace Vo.ProjectLibrary
{
	public class DbItemTabWindow : global::Vo.ProjectLibrary.OfficeExportDynDataDialog
	{
		public DbItemTabWindow(params Vulcan.__Usual[] args) : base(args) { }
		protected Vulcan.VO.FixedText	oHeading;
		protected Vulcan.VO.FixedIcon	oFixedIcon;

		/// <summary>
		/// Set by QueryClose when a changed page is asked to close, and cleared by the first read
		/// of LastQueryCloseDialogFired.
		/// </summary>
		protected bool	lQueryCloseDialog;

		/// <summary>
		/// Always refuses drops.
		/// </summary>
		public virtual bool AcceptDropObjects(__Array a)
		{
			bool r = false;

			return r;
		}

		public virtual void DropObjects(__Array aObjects)
		{
			// Pages without a DROPOBJECTS method silently ignore the drop.
			if (Functions.IsMethod(oTabControl.CurrentPage, "DROPOBJECTS"))
				Functions.Send(oTabControl.CurrentPage, "DROPOBJECTS", aObjects);
		}


		public virtual DBItem Item
		{
			get
			{
				return (DBItem)oItem;
			}
		}

		public override __Usual Destroy(params __Usual[] args)
		{
			// The context menu is destroyed and the field cleared before the base teardown runs.
			Functions.__InternalSend(ContextMenu, "Destroy");
			ContextMenu = __Usual._NIL;
			return base.Destroy();
		}


		public override __Usual TabSelect(params __Usual[] args)
		{
			__Usual r, nTabID = default;

			if (args != null && args.Length > 0)
				nTabID = args[0];

			global::Library.Functions.ShowWaitCursor();
			base.TabSelect(nTabID);
			// Passing false means a page is not forced to re-read an item it already holds.
			Load(__Usual.op_Implicit(oItem), false);
			oTabControl.SelectTab(oTabControl.SelectedTab);
			global::Library.Functions.ShowNormalCursor();

			r = __Usual._NIL;
			return r;
		}

		public virtual bool LastQueryCloseDialogFired
		{
			get
			{
				// Read-once flag: after one true result, further reads return false until
				// QueryClose sets it again.
				if (lQueryCloseDialog){
					lQueryCloseDialog = false;
					return true;
				} else {
					return false;
				}
			}
		}

		public override __Usual QueryClose(params __Usual[] args)
		{
			__Usual lDontAsk = default;

			if (args != null && args.Length > 0)
				lDontAsk = args[0];

			if (!Functions.Empty(oTabControl)){
				// Tab pages are numbered from 1 here, while __GetSymbolFromIndex takes a
				// zero-based index, hence i - 1.
				for (int i = 1; i <= oTabControl.TabCount; i++) {
					Vulcan.VO.Window o = (Vulcan.VO.Window)__Usual.ToObject(oTabControl.GetTabPage(i));
		
					if (!Functions.Empty(o)) {
						if (Functions.IsAccess(o, "HASCHANGED")) {
							if ((bool)Functions.IVarGet(o, "HASCHANGED")){
								// The flag is raised before the page's own QueryClose, so it stays
								// set even when that page refuses to close.
								lQueryCloseDialog = true;
								oTabControl.SelectTab(oTabControl.__GetSymbolFromIndex(i - 1));
								// The first page that refuses stops the loop and vetoes the whole
								// close, and later pages are not asked.
								if ((!o.QueryClose(lDontAsk))) {
									return false;
								}
							}
						}
					}
				}
			}
			return true;
		}


		public virtual bool Load(params __Usual[] args)
		{
			// This local oItem shadows the inherited field, which is assigned through base.oItem
			// below.
			__Usual oItem = default, lForceReload = default;

			if (args != null && args.Length > 0) {
				oItem = args[0];
				if (args.Length > 1)
					lForceReload = args[1];
			}

			base.oItem = (DBItem)__Usual.ToObject(oItem);
			if (!Functions.Empty(oTabControl)) {
				// Page types are tested in a fixed order, with specific window classes before the
				// generic fallbacks, so a page offering both LoadFromItem and Load gets
				// LoadFromItem.
				if (Functions.IsInstanceOfUsual(oTabControl.CurrentPage, "DYNAMICFLAGWINDOW")) {
					if (Functions.Empty(__Usual.op_Implicit(oFieldDataManager))) {
						// A missing manager is reported, but Load still returns true.
						global::Library.Functions.ErrorMsgBox("", Functions.AsString(__Usual.op_Implicit(this)) + " Load() FieldDataManager not set. Must be set at Init()", this);
					} else {
						// base.oItem already holds the new item here, so the manager is rebound
						// only when it holds a different item or a reload is forced.
						if (oFieldDataManager.Item != base.oItem || (bool)lForceReload) {
							oFieldDataManager.Item = (DBItem)__Usual.ToObject(oItem);
						}
						if ((!((DynamicFlagWindow)oTabControl.CurrentPage).Load(oFieldDataManager, lForceReload))) {
							return false;
						}
					}
				} else if (Functions.IsInstanceOfUsual(oTabControl.CurrentPage, "PICTUREWINDOW")) {
					if (!(bool)Functions.__InternalSend(oTabControl.CurrentPage, "LoadFromItem", oItem, lForceReload)) {
						return false;
					}
				} else if (Functions.IsInstanceOfUsual(oTabControl.CurrentPage, "FLATFLAGWINDOW")) {
					if ((!((FlatFlagWindow)oTabControl.CurrentPage).LoadWithForced((DBItem)__Usual.ToObject(oItem), lForceReload))) {
						return false;
					}
				} else if (!Functions.Empty(oTabControl.CurrentPage) && Functions.IsMethod(oTabControl.CurrentPage, "LOADFROMITEM")) {
					if (!(bool)Functions.__InternalSend(oTabControl.CurrentPage, "LoadFromItem", oItem, lForceReload)) {
						return false;
					}
				} else if (!Functions.Empty(oTabControl.CurrentPage) && Functions.IsMethod(oTabControl.CurrentPage, "LOAD")) {
					if (!(bool)Functions.__InternalSend(oTabControl.CurrentPage, "Load", oItem, lForceReload)) {
						return false;
					}
				}
			}
			// Also true when there is no tab control or the current page has no recognised load
			// method.
			return true;
		}

		public virtual bool Save(params __Usual[] args)
		{
			// Only the current page is saved, and a page without SAVE counts as success.
			if (!Functions.Empty(oTabControl) && !Functions.Empty(oTabControl.CurrentPage) && Functions.IsMethod(oTabControl.CurrentPage, "SAVE")) {
				if ((!(bool)Functions.__InternalSend(oTabControl.CurrentPage, "Save"))) {
					return false;
				}
			}
			return true;
		}
		public virtual bool SaveAll(params __Usual[] args)
		{
			bool r;
			int i;
			bool lSuccess = true;

			if (!Functions.Empty(oTabControl)) {
				for (i = 1; i <= oTabControl.TabCount; i++){
					if(!Functions.Empty(oTabControl.GetTabPage(i))&& Functions.IsMethod(oTabControl.GetTabPage(i), "SAVE")){
						// The &= evaluates Send even after a failure, so every page with SAVE is
						// saved and the result is false if any one failed.
						lSuccess &= (bool)Functions.Send(oTabControl.GetTabPage(i), "SAVE");
					}
				}
			}
			r = lSuccess;
			return r;
		}

		public virtual unsafe void SelectNextTab(bool lNext)
		{
			global::Library.Functions.ShowWaitCursor();
			// The native tab control reports a zero-based selection index.
			int nTab = VulcanVOWin32APILibrary.Functions.TabCtrl_GetCurSel(oTabControl.Handle());
			if (lNext) {
				nTab++;
			} else {
				nTab--;
			}
			// Wraps around: with 4 tabs, 3 + 1 becomes 0 and 0 - 1 becomes 3, and Math.Max keeps 0
			// when there are no tabs.
			if (nTab >= (int) oTabControl.TabCount) {
				nTab = 0;
			} else if (nTab < 0) {
				nTab = Math.Max((int) oTabControl.TabCount - 1, 0);
			}
			oTabControl.SelectTab(oTabControl.__GetSymbolFromIndex(nTab));
			Load(__Usual.op_Implicit(oItem), false);
			global::Library.Functions.ShowNormalCursor();

			return;
		}

		public virtual void SetReadOnly(bool lValue)
		{
			if (!Functions.Empty(oTabControl)) {
				for (int i = 1; i <= oTabControl.TabCount; i++) {
					if (Functions.IsMethod(oTabControl.GetTabPage(i), "SETREADONLY")) {
						// Every page with SETREADONLY receives the same value.
						Functions.Send(oTabControl.GetTabPage(i), "SETREADONLY", lValue);
					}
				}
			}

			return;
		}

		public virtual __Usual StartDrag(params __Usual[] args)
		{
			__Usual r, oWin = default;

			if (args != null && args.Length > 0)
				oWin = args[0];

			// The drag start is delegated to the owner window, and without an owner the result is
			// NIL.
			if (!Functions.Empty(Owner)) {
				r = Functions.Send(Owner, "STARTDRAG", oWin);
			} else {
				r = __Usual._NIL;
			}
			return r;
		}

		public virtual Vo.Library.MyTabControl	TabControl
		{
			get { return oTabControl; }
		}
	}

}
