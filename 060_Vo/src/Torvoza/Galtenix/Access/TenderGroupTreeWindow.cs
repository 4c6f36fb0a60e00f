#pragma warning disable 1591

using Vulcan;
using Vulcan.VO;

namespace Torvoza.Galtenix.Access
{	// window members
    public class TenderGroupTreeWindow : PurchaseTreeWindow
    {
        public TenderGroupTreeWindow(params Vulcan.__Usual[] args) : base(args) { }
		
        private const int VK_SHIFT = 0x10;

        #region Event Handlers
		/// <summary>
		/// It is called when the TreeViewItemSelectedChange event is called.
		/// This event is called from the TreeView control when a new item 
		/// is selected.  The method is called with the following arguments
		/// a[1] - Oldselection (class TreeViewItem)
		/// a[2] - NewSelection (class TreeViewItem)
		/// </summary>
		/// <param name="args"></param>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oTreeViewSelectionEvent" })]
        public override __Usual TreeViewSelectionChanged(params __Usual[] args) 
        {
            __Usual oTreeViewSelectionEvent = default(__Usual);
            if (args != null && args.Length > 0)
            {
                oTreeViewSelectionEvent = args[0];
            }

            TreeViewItem oNewTVI;

            // Base handling runs before the owner is notified.
            base.TreeViewSelectionChanged(oTreeViewSelectionEvent);

            
            // The new item is read from the event's NewTreeViewItem variable. A null item ends
            // handling with NIL.
            oNewTVI = (TreeViewItem) __Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oTreeViewSelectionEvent), "NewTreeViewItem"));
            
            //if new selection is empty, return empty
            if (oNewTVI == null)
            {
                    return __Usual._NIL;
            }

            // The owner is notified only when three things hold: the new item has an empty value,
            // the owner has a LevelItemChanged method, and Shift is not held. GetKeyState is
            // negative while the key is down.
            if (VulcanRTFuncs.Functions.Empty(oNewTVI.Value) && VulcanRTFuncs.Functions.IsMethod(__Usual.ToObject(this.Owner), "LEVELITEMCHANGED") && 
                VulcanVOWin32APILibrary.Functions.GetKeyState(VK_SHIFT) >= 0)
            {
                // Passes NIL as the level item, followed by the old and new tree items, in the
                // order of the owner's LevelItemChanged parameters.
                VulcanRTFuncs.Functions.Send(new __Usual[] {
                    this.Owner,
                    (__Usual) new __Symbol("LEVELITEMCHANGED"),
                    __Usual._NIL,
                    VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oTreeViewSelectionEvent), "OldTreeViewItem"),
                    VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oTreeViewSelectionEvent), "NewTreeViewItem") });
            }

            return __Usual._NIL;

        }
		#endregion
	}
}
