/*
 * Builds a two-pane search builder, with a field tree in pane 1 and a DynSearchWindow in pane 2,
 * plus a dialog that exposes the search window's result through the split window. Choosing a
 * FieldCache node in the tree wraps it in a search attribute. That attribute is loaded into the
 * search window at row index NumberOfSelectionRows. UseAttributePrefix decides which kind of
 * attribute is made. The oProject value held when BuildSplitWin runs is the one handed to the
 * search window.
 */
using Domain.DynGui;

using Vulcan;
using Vulcan.VO;

using Vo.Library;

using galtenix = Torvoza.Galtenix.Classes;
using RT = VulcanRTFuncs.Functions;

namespace Vo.ProjectLibrary
{
	public class DynSearchSplitWindow : FixedSplitWindow
	{
		public DynSearchSplitWindow(params Vulcan.__Usual[] args) : base(args) { }

		protected galtenix.Project oProject;
		protected FieldTreeWindow oFieldTreeWindow;
		protected AbstractSearchViewWindow oSearchWindow;
		protected string cTablePrefix;
		protected bool lUseAttributePrefix;

		public virtual void BuildSplitWin(FieldTreeWindow oTreeWin, string cSavedReportType)
		{
			this.Layout = new __Usual(new Dimension(2, 1));
			this.oFieldTreeWindow = oTreeWin;
			this.oFieldTreeWindow.NotifySelectionChanged = true;
			this.SetPaneClient(new __Usual(this.oFieldTreeWindow), 1);
			this.oSearchWindow = new DynSearchWindow(new __Usual(this), new __Usual(this.oProject), false, cSavedReportType);
			this.oSearchWindow.OwnerAlignment = 10;
			this.SetPaneClient(new __Usual(this.oSearchWindow), 2);
			// The tree pane is fixed at 400 pixels wide. The search pane gets the owner's canvas
			// width minus 400, so an owner 1000 wide leaves 600, and both panes take this window's
			// canvas height.
			this.SetPaneSize(new __Usual(new Dimension(400, RT.IVarGet(__Usual.ToObject(this.CanvasArea), "Height"))), 1);
			this.SetPaneSize(new __Usual(new Dimension(RT.IVarGet(__Usual.ToObject(RT.IVarGet(__Usual.ToObject(this.Owner), "CanvasArea")), "Width") - 400, RT.IVarGet(__Usual.ToObject(this.CanvasArea), "Height"))), 2);
		}

		public override __Usual TreeViewSelectionChanged(params __Usual[] a)
		{
			__Usual oE = (a != null && a.Length > 0) ? a[0] : default(__Usual);
			base.TreeViewSelectionChanged(oE);
			TreeViewItem oItem = this.oFieldTreeWindow.GetSelectedItem();
			if (oItem != null && RT.IsInstanceOfUsual(oItem.Value, "FIELDCACHE"))
			{
				galtenix.DynamicFieldSearchAttribute oAttr;
				// This flag is set through UseAttributePrefix. Only the Excel attribute carries
				// the table prefix. Nodes that are not field caches leave the search window
				// untouched.
				if (this.lUseAttributePrefix)
				{
					oAttr = new galtenix.DynExcelSearchAttribute(this.oProject, "", this.cTablePrefix);
				}
				else
				{
					oAttr = new galtenix.DynReportSearchAttribute(this.oProject, "");
				}
				oAttr.FieldCache = (FieldCache)__Usual.ToObject(oItem.Value);
				this.oSearchWindow.LoadSearchAttribute(oAttr, this.oSearchWindow.NumberOfSelectionRows, true);
			}

			return __Usual._NIL;
		}

		public virtual void ChooseField1(params __Usual[] a)
		{
		}

		public virtual galtenix.SearchViewWindowResult SearchBuilderResult
		{
			get { return this.oSearchWindow.SearchBuilderResult; }
		}

		public virtual void UseAttributePrefix(bool lUse, string cTablePrefix)
		{
			this.lUseAttributePrefix = lUse;
			this.cTablePrefix = cTablePrefix;
		}
	}

	/// <summary>
	/// The DynSearchViewWindow class.
	/// </summary>
	public class DynSearchViewWindow : ResizableDialog
	{
		protected DynSearchSplitWindow oSplitWin;

		public virtual galtenix.SearchViewWindowResult SearchBuilderResult
		{
			get { return this.oSplitWin.SearchBuilderResult; }
		}
	}
}
