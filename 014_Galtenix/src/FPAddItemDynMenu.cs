/*
 * Builds a nested menu from a tree of GUICacheContainerLevel nodes. Each entry in the parent
 * level's ChildrenNotAdded becomes one of two things. If the entry has no not-added children of
 * its own, it becomes an enabled action that carries the level as cargo. Otherwise it becomes a
 * submenu of this class, set up with that entry. BuildAddMenuForItem must be assigned before
 * BuildMenu runs, or the menu stays empty.
 */
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Vo;
using Vo.Library;
using Vo.ProjectLibrary;
using Vulcan;
using Vulcan.VO;


using Vulcan.Internal;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public partial class FPAddItemDynMenu : DynamicMenu
{
	public FPAddItemDynMenu(params Vulcan.__Usual[] args) : base(args) { }
    /// <summary>
    /// Level whose not-added children become the items; while empty, BuildMenu adds nothing.
    /// </summary>
    protected GUICacheContainerLevel oParentLI;

    /// <summary>
    /// When not empty, each leaf action's id and cargo are registered with this menu; it is also
    /// handed to every submenu.
    /// </summary>
    protected _Menu oMenuToRegisterWith;

    public override GUICacheContainerLevel BuildAddMenuForItem
    {
        set
        {
            this.oParentLI = value;
        }
    }

    /// <param name="aAIDs"></param>
    public override void BuildMenu(__Array aAIDs)
    {
        if (VulcanRTFuncs.Functions.Empty(this.oParentLI))
            return;
        uint nI1 = VulcanRTFuncs.Functions.ALen(this.oParentLI.ChildrenNotAdded);
        if (nI1 == 0)
        {
            return;
        }
        uint nI2 = nI1;
        uint nI3 = 1;
        while (nI3 <= nI2)
        {
            // The loop counter is 1-based, so it is shifted down by one to index the array.
            GUICacheContainerLevel oLI = (GUICacheContainerLevel)__Usual.ToObject(this.oParentLI.ChildrenNotAdded.__GetElement((int)nI3 - 1));
            if ((VulcanRTFuncs.Functions.ALen(oLI.ChildrenNotAdded) == 0))
            {
                // The id is read once, so AppendItem, EnableItem and RegisterItem all refer to the
                // same item.
                int nMenuID = this._NextMenuId;
                HyperLabelWithCargo oHlCargo =
                new HyperLabelWithCargo(new __Symbol("ADDFIELD"), oLI.Label, oLI.Label, oLI.Label);
                oHlCargo.Cargo = oLI;
                Torvoza.Galtenix.Classes.Action oAction =
                    new Torvoza.Galtenix.Classes.Action(nMenuID, 133, 0, (string)"", 3, 2, oHlCargo);
                this.AppendItem(oAction);
                this.EnableItem(nMenuID);
                if (!VulcanRTFuncs.Functions.Empty(this.oMenuToRegisterWith))
                {
                    this.oMenuToRegisterWith.RegisterItem(nMenuID, oHlCargo);
                }
            }
            else
            {
                // Passing the same registration menu means leaf actions at any depth register with
                // one menu.
                FPAddItemDynMenu oMenu =
                new FPAddItemDynMenu(this.oProject, 2, this.oMenuToRegisterWith);
                oMenu.BuildAddMenuForItem = oLI;
                this.AppendItem(oMenu, 3, oLI.Label);
                this.EnableSubMenu(oLI.Label, true);
            }
            nI3 = nI3 + 1;
        }
    }
}
