/*
 * Pairs a field tree in pane 1 with a search window in pane 2, and turns each tree selection of a
 * field cache into a new search attribute loaded into the search window. BuildSplitWin must run
 * first, because it sets the tree and search window fields that the selection handler and
 * SearchBuilderResult read. UseAttributePrefix sets the flag and table prefix that decide which
 * attribute type a selection creates.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Functions = VulcanRTFuncs.Functions;

namespace Torvoza.Galtenix.ProjectLibrary
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)] 	public class DynSearchSplitWindow : FixedSplitWindow
	{
		protected Project oProject;
		protected FieldTreeWindow oFieldTreeWindow;
		protected AbstractSearchViewWindow oSearchWindow;
		protected string cTablePrefix;
		protected bool lUseAttributePrefix;
		/// <summary>
		/// The search pane gets a fixed width of 610 and the tree pane the rest of the canvas
		/// width, both at full canvas height; for a canvas 1000 wide, pane 1 becomes 390.
		/// </summary>
		public override void BuildSplitWin(FieldTreeWindow oTreeWin, string cSavedReportType)
		{
			this.Layout = __Usual.op_Implicit((object) new Dimension((__Usual)2, (__Usual)1));
			oFieldTreeWindow = oTreeWin;
			oFieldTreeWindow.NotifySelectionChanged = true;
			this.SetPaneClient(__Usual.op_Implicit((object) oFieldTreeWindow) ,(__Usual)1 );
			this.oSearchWindow = new DynSearchWindow(__Usual.op_Implicit((object)this) ,__Usual.op_Implicit((object)this.oProject) ,(__Usual)false ,(__Usual)cSavedReportType );
			oSearchWindow.OwnerAlignment = (__Usual)10;
			this.SetPaneClient(__Usual.op_Implicit((object) this.oSearchWindow) ,(__Usual)2 );
			this.SetPaneSize(__Usual.op_Implicit((object) new Dimension((__Usual)610 ,Functions.IVarGet(__Usual.ToObject(this.CanvasArea),"Height") )) ,(__Usual)2 );
			this.SetPaneSize(__Usual.op_Implicit((object) new Dimension(Functions.IVarGet(__Usual.ToObject(this.CanvasArea),"Width") -(__Usual)610 ,Functions.IVarGet(__Usual.ToObject(this.CanvasArea),"Height") )) ,(__Usual)1 );
			return;
		}

		public override void ChooseField1(params __Usual[] args)
		{
			// nothing to do
			return;
		}

		public override SearchViewWindowResult SearchBuilderResult
		{
			get
			{
				SearchViewWindowResult retval;
				retval = oSearchWindow.SearchBuilderResult;
				return retval;
			}
		}
		public override __Usual TreeViewSelectionChanged(params __Usual[] args)
		{
			__Usual retval;
			__Usual oE = default;
			if (args != null && args.Length > 0)
			{
				oE = args[0];
			}
			// The base handler runs before the selection is read, and only the first argument is
			// passed on.
			base.TreeViewSelectionChanged(new __Usual[] {oE});
			TreeViewItem oItem;
			oItem = oFieldTreeWindow.GetSelectedItem();
			// Empty is checked first so oItem.Value is never read for an empty selection; items
			// whose value is not a FieldCache leave the search window unchanged.
			if (!(Functions.Empty(__Usual.op_Implicit((object)oItem))) ? Functions.IsInstanceOfUsual(oItem.Value, "FIELDCACHE") : false)
			{
				DynamicFieldSearchAttribute oDFSA;
				// With the flag set the attribute carries cTablePrefix; otherwise a report
				// attribute without a prefix is used.
				if (lUseAttributePrefix)
				{
					oDFSA = new DynExcelSearchAttribute(oProject ,"" ,cTablePrefix );
				}
				else
				{
					oDFSA = new DynReportSearchAttribute(oProject ,"" );
				}
				oDFSA.FieldCache = (FieldCache)__Usual.ToObject(oItem.Value);
				// The window's current NumberOfSelectionRows is passed as the second argument.
				this.oSearchWindow.LoadSearchAttribute(oDFSA ,this.oSearchWindow.NumberOfSelectionRows ,true );
			}
			retval = __Usual._NIL;
			return retval;
		}
		/// <summary>
		/// The values are read on every selection change, so calling this affects only the
		/// selections made afterwards.
		/// </summary>
		public override void UseAttributePrefix(bool lUse, string cTablePrefix)
		{
			this.lUseAttributePrefix = lUse;
			this.cTablePrefix = cTablePrefix;
			return;
		}

	}
}
