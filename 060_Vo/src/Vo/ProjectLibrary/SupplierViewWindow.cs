/*
 * Opens the supplier register as a dialog and keeps its panes in step. The starter stores the
 * project and hands BuildWindow to the dialog service, which builds the window for a parent
 * handle. The window places a search field in a tool bar band, the supplier list in pane 1 and the
 * detail tabs in pane 2. Add, Load, Search and SupplierChanged coordinate those two panes, and
 * QueryClose resets the owner's active flag.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Vulcan;
using Torvoza.Galtenix.Classes;
using Desktop.Common.Dialogs.Legacy;

namespace Vo.ProjectLibrary
{
	[StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class SupplierViewWindowStarter
	{
		private SupplierViewWindow oWindow;
		private Project oProject;

		public SupplierViewWindowStarter()
		{
		}

		public virtual SupplierViewWindow SupplierViewWindow
		{
			get
			{
				return oWindow;
			}
		}

		public virtual void Start(Project oProject)
		{
			this.oProject = oProject;
			// The service calls BuildWindow with the parent handle and dialog parameters; the
			// parameters are not used.
			VulcanDialogService.ShowDialog(new Func<IntPtr, IEnumerable<object>, IVulcanDialog>(this.BuildWindow));
			return;
		}

		public virtual IVulcanDialog BuildWindow(IntPtr oParentPointer, IEnumerable<object> oDialogParams)
		{
			// The window's second argument is the project stored by Start, so Start must set it
			// before this callback runs.
			var oWindow = new SupplierViewWindow((__Usual)oParentPointer, new __Usual((object)this.oProject));
			return oWindow;
		}
	}

	[StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class SupplierViewWindow : Vo.Library.FixedSplitWindow, IVulcanDialog
	{
		/// <summary>
		/// VO's Init(oOwner, oProject) as the supplier register's starter makes it: the search box in a band of its
		/// tool bar (Enter sends Search; the list filters on its text), the project's suppliers on the left
		/// (SupplierListWindow) and the selected one's tabs on the right (SupplierDetailTabWindow).
		/// </summary>
		public SupplierViewWindow(params Vulcan.__Usual[] args) : base(args)
		{
			oProject = (Project)__Usual.ToObject(args[1]);
			Caption = Languages.Language.GetLang("LANG_SUPPLIERS");
			Layout = new Vulcan.VO.Dimension(2, 1);
			ToolBar = new _ToolBar(args[1], 4);
			oSLE = new OneBandSearchSLE(__Usual.op_Implicit(this), ToolBar, (__Usual)(-1), new Vulcan.VO.Point(255, 4), new Vulcan.VO.Dimension(60, 40));
			oSLE.SetCueBanner(Languages.Language.GetLang("LANG_F3_BRINGS_YOU_HERE"));
			oSLE.Show();
			// Adds the search field to the tool bar as a band named SEARCHBAND, labelled with the
			// localized search text.
			VulcanRTFuncs.Functions.__InternalSend(ToolBar, "AddBand", new __Usual[] { new __Symbol("SEARCHBAND"), __Usual.op_Implicit(oSLE), (__Usual)(-1), (__Usual)180, (__Usual)20, Languages.Language.GetLang("LANG_SEARCH") });
			oListWindow = new SupplierListWindow(__Usual.op_Implicit(this), args[1]);
			SetPaneClient(__Usual.op_Implicit(oListWindow), (__Usual)1);
			oDetailWindow = new SupplierDetailTabWindow(__Usual.op_Implicit(this), args[1]);
			SetPaneClient(__Usual.op_Implicit(oDetailWindow), (__Usual)2);
			oListWindow.RefreshListView();
		}

		protected SupplierListWindow oListWindow;
		protected SupplierDetailTabWindow oDetailWindow;
		public OneBandSearchSLE oSLE;
		protected Project oProject;

		private EventHandler<int> eDialogClosingEvent;

		// Properties
		public override EventHandler<int> DialogClosingEvent
		{
			get
			{
				return this.eDialogClosingEvent;
			}
			set
			{
				this.eDialogClosingEvent = value;
			}
		}

		public override __Usual QueryClose(params __Usual[] args)
		{
			// Wir setzen SupplierViewIsActive im Owner wieder auf false
			if (!VulcanRTFuncs.Functions.Empty(this.Owner))
			{
				VulcanRTFuncs.Functions.IVarPut(__Usual.ToObject(this.Owner), "SupplierViewIsActive", (__Usual)false);
			}
			return (__Usual)true;
		}

		public override void Focus()
		{
			this.SetFocus();
			return;
		}

		public virtual void Add(params __Usual[] args)
		{
			Supplier oS = new Supplier(new __Usual((object)oProject));
			// Switches to the DETAIL tab first, so the new supplier is edited there and focus
			// lands on that page.
			if (oDetailWindow.TabControl.SelectedTab != (__Usual)new __Symbol("DETAIL"))
			{
				oDetailWindow.TabControl.SelectTab((__Usual)new __Symbol("DETAIL"));
			}

			// Load saves the current detail before showing the new, unsaved supplier.
			this.Load(oS);
			VulcanRTFuncs.Functions.__InternalSend(oDetailWindow.TabControl.CurrentPage, "SetFocus", new __Usual[0]);

			return;
		}

		public override unsafe IntPtr GetHandle()
		{
			return (IntPtr)this.Handle();
		}

		public override string GetCaption()
		{
			return (string)this.Caption;
		}

		public virtual void AddSupplier(Supplier oS)
		{
			this.oListWindow.Add(oS);
		}

		public virtual bool Load(DBItem oItem)
		{
			if (oDetailWindow != null)
			{
				// Pending edits are saved before another item replaces them. Without a detail pane
				// nothing is loaded and false is returned.
				oDetailWindow.Save();
				return oDetailWindow.Load(new __Usual((object)oItem), (__Usual)false);
			}
			return false;
		}

		public virtual void Remove(params __Usual[] args)
		{
			this.oListWindow.Delete();
			return;
		}

		public virtual void Search(string cSearch)
		{
			// The list is refreshed and, if it has rows, takes the focus; an empty result clears
			// the detail pane by loading null.
			this.oListWindow.RefreshListView();
			if (this.oListWindow.ListView.ItemCount > (__Usual)0)
			{
				this.oListWindow.SetFocus();
			}
			else
			{
				this.oDetailWindow.Load(new __Usual((object)null), (__Usual)true);
			}
		}

		public virtual void SupplierChanged(Supplier oSupplier)
		{
			// A new supplier is appended to the list, while an existing one has its row updated in
			// place.
			if (oSupplier.IsNew)
			{
				this.AddSupplier(oSupplier);
			}
			else
			{
				oListWindow._UpdateItem(oSupplier, new __Symbol("UPDATE"));
			}
			return;
		}
	}
}
