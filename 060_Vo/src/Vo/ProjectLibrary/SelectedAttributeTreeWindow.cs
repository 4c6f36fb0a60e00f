/*
 * Tree window with one root item, whose double-click handling asks the owner to clear either
 * everything or only the selection. BuildTreeView marks the root with the symbol NULL.
 * TreeViewMouseButtonDoubleClick tests that symbol: a double-click on the root sends RemoveAll to
 * Owner, and any other item sends RemoveSelected. Both paths return NIL.
 */
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

using Vo.Library;

namespace Vo.ProjectLibrary
{
	public class SelectedAttributeTreeWindow : TreeWindow
	{
		public SelectedAttributeTreeWindow(params Vulcan.__Usual[] args) : base(args) { }

        public override void BuildTreeView(string cRootName)
		{
			TreeViewItem oRootItem = new TreeViewItem (new __Usual[0] );

			
			__Symbol sUnitRoot = new __Symbol ("ROOT");

			oRootItem.NameSym = new __Symbol ("NULL");
			oRootItem.Value = __Usual.op_Implicit (new TreeItemDesc (new __Usual[1] { 1 }));
			oRootItem.TextValue = cRootName;
			oRootItem.StateImageIndex = 3;

			// The root is added under the parent symbol ROOT.
			this.oTreeView.AddItem (new __Usual[2] { sUnitRoot, __Usual.op_Implicit (oRootItem) });
			this.oTreeView.Expand (new __Usual[1] { VulcanRTFuncs.Functions.String2Symbol (cRootName) });
		}

		[ClipperCallingConvention(new string[1]
		{
	  "oTVME"
		})]
		public override __Usual TreeViewMouseButtonDoubleClick(params __Usual[] args)
		{
			__Usual usualResult;
			// Owner must answer RemoveAll and RemoveSelected, because both are called by name at
			// run time.
			if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(args.Length > 0 ? args[0] : __Usual._NIL), "TreeViewItem")), "NameSym") == (__Usual)new __Symbol("NULL"))
			{
				VulcanRTFuncs.Functions.__InternalSend(Owner, "RemoveAll", new __Usual[0]);
				usualResult = __Usual._NIL;
			}
			else
			{
				VulcanRTFuncs.Functions.__InternalSend(Owner, "RemoveSelected", new __Usual[0]);
				usualResult = __Usual._NIL;
			}
			return usualResult;
		}
	}
}
