/*
 * Manages a detail tab window that sits inside a list window. Loading an empty item switches to
 * the DETAIL tab, disables the tab control and sets the window read-only. Loading a real item
 * re-enables the control and clears read-only only for users who may edit. New items go to the
 * detail pane, and Notify forwards added or changed items to the owning list window.
 */
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using static VulcanRTFuncs.Functions;

namespace ProjectLibrary
{
	public class DBItemTabInListWindow : DbItemTabWindow
	{
		/// <summary>
		/// List window that Notify forwards item changes to; while it is empty, nothing is
		/// forwarded.
		/// </summary>
		protected ListAndTabWindow oListWindow;
		/// <summary>
		/// Read only when the tab control is re-enabled; if false, the window stays read-only.
		/// </summary>
		protected bool lUserCanEdit;

		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oItem", "lForceReload" })]
        public override bool Load(params __Usual[] aArgs) {
			bool success;
			__Usual oItem = default(__Usual);
			__Usual lForceReload = default(__Usual);
			if (aArgs != null && aArgs.Length > 0)
			{
				oItem = aArgs[0];
				if (aArgs.Length > 1)
				{
					lForceReload = aArgs[1];
				}
			}
			// The DETAIL tab is selected before the base load, so the control is left on that page
			// when it is disabled below.
			if (Empty(oItem))
			{
				((TabControl) oTabControl).SelectTab((__Usual) new __Symbol("DETAIL"));
			}
			var L = base.Load(oItem, lForceReload);
			if (Empty(oItem))
			{
				((Control) oTabControl).Disable();
				((DbItemTabWindow) this).SetReadOnly(true);
			} else if (Library.Functions.Control_IsDisabled((Control) oTabControl))
			{
				((Control) oTabControl).Enable();
				if (lUserCanEdit)
				{
					((DbItemTabWindow) this).SetReadOnly(false);
				}
			}

			success = L;
			return success;
		}

		public override void NewItemAdded(DBItem oItem)
		{
			if (((TabControl) oTabControl).SelectedTab != (__Usual) new __Symbol("DETAIL"))
			{
				((TabControl) oTabControl).SelectTab((__Usual) new __Symbol("DETAIL"));
			}
			// The page type is checked by class name; only a DBItemDetailWindow is loaded with a
			// forced reload and given focus.
			if(IsInstanceOfUsual(((TabControl) oTabControl).SelectedTabPage, "DBITEMDETAILWINDOW")){
				DBItemDetailWindow selected = (DBItemDetailWindow) __Usual.ToObject(((TabControl) oTabControl).SelectedTabPage);
				selected.Load((DBRecord) oItem, true);
				selected.SetFocusInDefaultControl();
			} else {
				Library.Functions.DebugOutput((__Usual) "ERROR: Tab window does not have a Detail pane of type DBItemDetailWindow!");
			}
		}
		
		[Vulcan.Internal.ClipperCallingConvention(new string[] { "sEvent", "oItem" })]
		public override __Usual Notify(params __Usual[] aArgs)
		{
			__Usual sEvent = default(__Usual);
			__Usual oItem = default(__Usual);
			if (aArgs != null && aArgs.Length > 0)
			{
				sEvent = aArgs[0];
				if (aArgs.Length > 1)
				{
					oItem = aArgs[1];
				}
			}
			
			// Forwarding needs a list window and an object item; any event other than ADD, NIL
			// included, is passed on as UPDATE.
			if (!Empty(__Usual.op_Implicit(oListWindow)) && !Empty(oItem) && IsObject(oItem))
			{
				if (sEvent == (__Usual) new __Symbol("ADD"))
				{
					((DBRecordListWindowCommon) oListWindow)._UpdateItem((DBRecord) __Usual.ToObject(oItem), new __Symbol("ADD"));
				}
				else
				{
					((DBRecordListWindowCommon) oListWindow)._UpdateItem((DBRecord) __Usual.ToObject(oItem), new __Symbol("UPDATE"));
				}
			}
			return __Usual._NIL;
		}
	}
}
