/*
 * Purchase tree window whose single factory limits the tree to tender group level items. After the
 * base selection handling it may tell its owner about the change by calling LEVELITEMCHANGED with
 * a NIL level item and the event's old and new tree items. This happens only when the new item has
 * an empty value, the owner has that method and the key checked through GetKeyState is not held
 * down.
 */
using FabPaintLibCtrl = EvmeTro.Controls.FabPaintLibCtrl;

using FabPaintLib = EvmeTro.FabPaintLib;

namespace Vo.ProjectLibrary {
	public class TenderGroupTreeWindow : global::Vo.ProjectLibrary.PurchaseTreeWindow {
		/// <summary>
		/// VO's Init(oOwner, oProject) as TenderGroupTreeDialog makes it: the purchase tree's tender groups alone, so a
		/// group's children are its sub-groups (the dialog's final group has none).
		/// </summary>
		public TenderGroupTreeWindow(params Vulcan.__Usual[] args) : base(args) { }

		protected override Vulcan.__Array BuildFactories {
			// A new TenderGroupLevelItemFactory is made on each read of this property.
			get { return new Vulcan.__Array(new Vulcan.__Usual[] { Vulcan.__Usual.op_Implicit(new global::Torvoza.Galtenix.Classes.TenderGroupLevelItemFactory()) }); }
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oTreeViewSelectionEvent" })]
		public override Vulcan.__Usual TreeViewSelectionChanged(params Vulcan.__Usual[] a) {
			Vulcan.__Usual oTVE = ((a != null) && (a.Length > 0)) ? a[0] : Vulcan.__Usual._NIL;
			// The base handling runs first, before the owner is told anything.
			base.TreeViewSelectionChanged(oTVE);
			Vulcan.VO.TreeViewItem oTVINew = null;
			(oTVINew) = (global::Vulcan.VO.TreeViewItem)(Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oTVE), "NewTreeViewItem")));
			// An event with no new tree item is not reported.
			if (VulcanRTFuncs.Functions.Empty(new Vulcan.__Usual((object)oTVINew))) {
				return Vulcan.__Usual._NIL;
			}
			// GetKeyState returns a negative value while the key is down, so a selection made with
			// that key held is not reported.
			if (VulcanRTFuncs.Functions.Empty(oTVINew.Value) && VulcanRTFuncs.Functions.IsMethod(Vulcan.__Usual.ToObject(Owner), "LEVELITEMCHANGED") && VulcanVOWin32APILibrary.Functions.GetKeyState(16) >= (short)0) {
				// NIL fills the level-item position, and the old and new tree items are read from
				// the event again as the last two arguments.
				VulcanRTFuncs.Functions.Send(new Vulcan.__Usual[] { Owner, new Vulcan.__Symbol("LEVELITEMCHANGED"), Vulcan.__Usual._NIL, VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oTVE), "OldTreeViewItem"), VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oTVE), "NewTreeViewItem") });
			}
			return Vulcan.__Usual._NIL;
		}

	}

}
