/*
 * Builds a dynamic menu listing the children of one GUICacheContainerLevel that are not yet added
 * to the tree. BuildAddMenuForItem must be set before BuildMenu runs. Each child without pending
 * children of its own becomes an ADDFIELD action whose hyperlabel carries that child as Cargo.
 * Each child that still has pending children becomes a nested FPAddItemDynMenu built the same way,
 * so the menu mirrors the hierarchy of items that are not yet added.
 */
using System;
using Torvoza.Galtenix.Classes;
using Vulcan;
using VulcanRTFuncs;
using Vo.ProjectLibrary;
using Vulcan.Internal;
using Vo.Library;
using GUICacheContainerLevel = renraVo.GUICacheContainerLevel;

public partial class FPAddItemDynMenu : Vo.ProjectLibrary.DynamicMenu
{
    public FPAddItemDynMenu(Project oProject, int nPermissionGroup) : base(oProject, nPermissionGroup) { }
    /// <summary>VO's Init(oProject, nPermissionGroup, oMenuToRegisterWith): the menu the ADDFIELD items are registered with.</summary>
    public FPAddItemDynMenu(Project oProject, int nPermissionGroup, _Menu oMenuToRegisterWith) : base(oProject, nPermissionGroup) { this.oMenuToRegisterWith = oMenuToRegisterWith; }
    /// <summary>
    /// Level whose ChildrenNotAdded drive BuildMenu; when left empty the menu gets no items.
    /// </summary>
    protected GUICacheContainerLevel oParentLI = default(GUICacheContainerLevel);
    /// <summary>
    /// Optional; it is only set by the three-argument constructor and passed on to every nested
    /// submenu.
    /// </summary>
    protected _Menu oMenuToRegisterWith = default(_Menu);
    public virtual GUICacheContainerLevel BuildAddMenuForItem { set { oParentLI = value; return; } }
    public override void BuildMenu(__Array aAIDs)
    {
        int nNextMenuId = 0;
        if (Functions.Empty(Vulcan.__Usual.op_Implicit(oParentLI)))
        {
        }
        else
        {
            // The Vulcan array is walked with a 1-based counter, so element access subtracts one.
            for (int strId = 1, upper = (int)(Functions.ALen(oParentLI.ChildrenNotAdded)); strId <= upper; strId++)
            {
                GUICacheContainerLevel oCLI = (GUICacheContainerLevel)__Usual.ToObject(oParentLI.ChildrenNotAdded.__GetElement(strId - 1));
                // A child with no pending children of its own is a leaf and becomes a directly
                // clickable item.
                if (Functions.ALen(oCLI.ChildrenNotAdded) == 0)
                {
                    nNextMenuId = _NextMenuId;
                    HyperLabelWithCargo oHL = new HyperLabelWithCargo(new __Symbol("ADDFIELD"), oCLI.Label, oCLI.Label, oCLI.Label);
                    oHL.Cargo = Vulcan.__Usual.op_Implicit(oCLI);
                    AppendItem(__Usual.op_Implicit(new Torvoza.Galtenix.Classes.Action(nNextMenuId, 133, 0, "", 3, 2, (__Usual)oHL)));
                    EnableItem(nNextMenuId);
                    if (!Functions.Empty((__Usual)oMenuToRegisterWith))
                    {
                        // Registering lets the owning menu resolve this item id back to the
                        // hyperlabel and its Cargo.
                        oMenuToRegisterWith.RegisterItem(nNextMenuId, (__Usual)oHL);
                    }
                }
                else
                {
                    // The submenu gets the same register menu, so leaves at any depth are
                    // registered with the one outer menu.
                    FPAddItemDynMenu cli = new FPAddItemDynMenu(oProject, 2, oMenuToRegisterWith);
                    cli.BuildAddMenuForItem = oCLI;
                    AppendItem(__Usual.op_Implicit(cli), 3, oCLI.Label);
                    EnableSubMenu(oCLI.Label,true);
                }
            }
        }
    }
}
