/*
 * Shows a tree with one root node, labelled with the given name and tagged with the symbol NULL. A
 * double-click sends the owner window a late-bound RemoveAll when the root is hit, and
 * RemoveSelected for any other node.
 */
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

using Torvoza.Galtenix;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;


namespace ProjectLibrary
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class SelectedAttributeTreeWindow : TreeWindow 
	{
		public override void BuildTreeView(string cRootName)
		{
			
			// Tree View erstellen
			TreeViewItem oRootItem = new TreeViewItem(new Vulcan.__Usual[]{});
				// The item is stored under the key ROOT, while its NameSym of NULL is what the
				// double-click handler tests to recognise the root.
				__Symbol symRoot = new Vulcan.__Symbol("ROOT");
			oRootItem.NameSym = (Vulcan.__Usual) new Vulcan.__Symbol("NULL");
			oRootItem.Value = Vulcan.__Usual.op_Implicit((object) new TreeItemDesc(new Vulcan.__Usual[]{1}));
			oRootItem.TextValue = cRootName;
			oRootItem.StateImageIndex = (Vulcan.__Usual) 3;
			this.oTreeView.AddItem(new Vulcan.__Usual[]{symRoot, Vulcan.__Usual.op_Implicit((object) oRootItem)});
			this.oTreeView.Expand(new Vulcan.__Usual[]{VulcanRTFuncs.Functions.String2Symbol(cRootName)});
			
			return ;
		}

		
		[Vulcan.Internal.ClipperCallingConvention(new string[] {"oTVME"})] 
		public override Vulcan.__Usual TreeViewMouseButtonDoubleClick(params Vulcan.__Usual[] a)
		{
			// The Clipper-style call passes the mouse event as the first argument; with none given
			// it falls back to NIL.
			Vulcan.__Usual TreeViewMouseEvent = a != null && a.Length >= 1 ? a[0] : Vulcan.__Usual._NIL;
			
			// Reads the clicked item and then its NameSym by late-bound access, so the root is
			// told apart by its NULL symbol rather than by its text; both branches return NIL.
			if (VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(TreeViewMouseEvent), "TreeViewItem")), "NameSym") == (Vulcan.__Usual) new __Symbol("NULL"))
			{
				VulcanRTFuncs.Functions.__InternalSend(this.Owner, "RemoveAll");
				return Vulcan.__Usual._NIL;
			}
			else
			{
				VulcanRTFuncs.Functions.__InternalSend(this.Owner, "RemoveSelected");
				return Vulcan.__Usual._NIL;
			}
		}
	}
}
