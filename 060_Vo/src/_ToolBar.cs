/*
 * Toolbar that adds buttons from project actions and filters them by the current user's rights.
 * AppendItem accepts raw button parameters, a lone 0, an action id offset by 1024, or an Action
 * object. The last two go through _PermissionAddItem and also register tooltip text. AddItem
 * builds an Action on the fly with a fresh id from _NextMenuId. AppendItemAndRegister copies a
 * successfully added button into a menu, and callers use AppendItem's boolean result to decide
 * such follow-up steps.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Drawing;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using VulcanRTFuncs;
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class _ToolBar : Vulcan.VO.ToolBar
{
	public _ToolBar(params Vulcan.__Usual[] args) : base(args) { }
    protected Torvoza.Galtenix.Classes.Project oProject;
    protected int nPermissionGroup;
    [ClipperCallingConvention(new string[] { "xNewItem", "nMenuItemID", "oBmp", "nPosition", "cText" })]
    public override __Usual AppendItem(params __Usual[] _p)
    {
        __Usual xNewItem = default(__Usual);
        __Usual nMenuItemID = default(__Usual);
        __Usual oBmp = default(__Usual);
        __Usual nPosition = default(__Usual);
        __Usual cText = default(__Usual);
        if (_p != null)
        {
            // Trailing arguments that are not passed stay unset. A call with one value therefore
            // leaves nMenuItemID unset, which sends a number to the branches below.
            if (_p.Length > 0) xNewItem = _p[0];
            if (_p.Length > 1) nMenuItemID = _p[1];
            if (_p.Length > 2) oBmp = _p[2];
            if (_p.Length > 3) nPosition = _p[3];
            if (_p.Length > 4) cText = _p[4];
        }
        bool flag = false;
        Torvoza.Galtenix.Classes.Action action;
        if (Functions.IsNumeric(xNewItem))
        {
            // A numeric item with an explicit menu id is passed through as a raw button. There is
            // no permission test and no tooltip.
            if (__Usual.__InexactNotEquals(nMenuItemID, __Usual._NIL))
            {
                flag = (bool)base.AppendItem(new __Usual[8] { xNewItem, nMenuItemID, oBmp, nPosition, cText, __Usual._NIL, __Usual._NIL, (__Usual)16u });
            }
            else if (xNewItem == (__Usual)0)
            {
                // Zero with no menu id is appended on its own. AppendSeperator in
                // _ToolbarWithIcons uses exactly this call.
                flag = (bool)base.AppendItem(new __Usual[1] { (__Usual)0 });
            }
            else
            {
                // Any other number is an action id, and 1024 is subtracted to index the project's
                // actions. For example, 1030 looks up Action(6).
                action = oProject.Action((int)(xNewItem - (__Usual)1024));
                if (Functions.Empty(new __Usual((object)action)))
                {
                    Functions.__InternalSend(oProject.Debug, "LogMsg", new __Usual[2] { new __Usual((object)this), (__Usual)"ERROR: _ToolBar:AppendItem(), oAction is empty" });
                    // An unknown action is logged, and the method returns false without adding
                    // anything.
                    return (__Usual)flag;
                }
                // If the user lacks the rights, the button is skipped without a message and false
                // is returned.
                if (_PermissionAddItem(action.PermissionGroup, action.Permission))
                {
                    flag = (bool)base.AppendItem(new __Usual[8] { (__Usual)action.BID, (__Usual)action.AID, new __Usual((object)oProject.Bitmap), (__Usual)action.BPOS, (__Usual)Library.Functions.EscapeAmpersand(Functions.AsString(action.HyperLabel.HelpContext)), __Usual._NIL, __Usual._NIL, (__Usual)16u });
                    base.AddTipText(new __Usual[3] { (__Usual)action.BID, (__Usual)action.AID, (__Usual)action.TipText });
                }
            }
        }
        else if (Functions.IsInstanceOfUsual(xNewItem, "ACTION"))
        {
            action = (Torvoza.Galtenix.Classes.Action)(object)__Usual.ToObject(xNewItem);
            if (_PermissionAddItem(action.PermissionGroup, action.Permission))
            {
                flag = (bool)base.AppendItem(new __Usual[8] { (__Usual)action.BID, (__Usual)action.AID, new __Usual((object)oProject.Bitmap), (__Usual)action.BPOS, (__Usual)Library.Functions.EscapeAmpersand(Functions.AsString(action.HyperLabel.HelpContext)), __Usual._NIL, __Usual._NIL, (__Usual)16u });
                base.AddTipText(new __Usual[3] { (__Usual)action.BID, (__Usual)action.AID, (__Usual)action.TipText });
            }
        }
        return (__Usual)flag;
    }
    public virtual int _NextMenuId
    {
        get
        {
            int result;
            // Increments the shared counter in Library.Functions and returns the new value, so
            // every read hands out a distinct id. Checked arithmetic throws OverflowException
            // rather than wrapping past int.MaxValue.
            result = (Library.Functions.MenuIDCounter = checked(Library.Functions.MenuIDCounter + 1));
            return result;
        }
    }
    /// <summary>
    /// An item is allowed when the user's rights value for that group is at most nPermission. For
    /// group 4 with nPermission 2, TenderRights 1 is allowed and TenderRights 3 is refused. Group
    /// 888 and any unlisted group are always allowed.
    /// </summary>
    public virtual bool _PermissionAddItem([In] int nPermissionGroup, [In] int nPermission)
    {
        bool flag = false;
        if (nPermissionGroup == 1)
        {
            flag = !(oProject.User.AdmRights > nPermission);
        }
        else if (nPermissionGroup == 2)
        {
            flag = !(oProject.User.RoomRights > nPermission);
        }
        else if (nPermissionGroup == 5)
        {
            flag = !(oProject.User.RoomSurfaceTreatmentRights > nPermission);
        }
        else if (nPermissionGroup == 3)
        {
            flag = !(oProject.User.EquipmentRights > nPermission);
        }
        else if (nPermissionGroup == 4)
        {
            flag = !(oProject.User.TenderRights > nPermission);
        }
        else if (nPermissionGroup == 6)
        {
            flag = !(oProject.User.TdbRights > nPermission);
        }
        else if (nPermissionGroup == 7)
        {
            flag = !(oProject.User.ConsignationRights > nPermission);
        }
        else if (nPermissionGroup == 888)
        {
            flag = true;
        }
        else
        {
            flag = true;
        }
        return flag;
    }
    public virtual int AddItem([In] string cText, [In] string cToolTipText, [In] __Symbol sMethod, [In] int nPermission, [In] int nPermissionGroup, [In] int nBitmapIndex)
    {
        // Reading _NextMenuId uses up an id even if the permission check later refuses the button.
        int NextMenuId = _NextMenuId;
        HyperLabel label = new HyperLabel(new __Usual[4] { (__Usual)sMethod, (__Usual)cText, (__Usual)cText, (__Usual)cText });
        // The second constructor value is 132 plus the bitmap index, so index 5 gives 137.
        Torvoza.Galtenix.Classes.Action action = new Torvoza.Galtenix.Classes.Action(new __Usual[7] { (__Usual)NextMenuId, (__Usual)checked(132 + nBitmapIndex), (__Usual)nBitmapIndex, (__Usual)cToolTipText, (__Usual)nPermission, (__Usual)nPermissionGroup, new __Usual((object)label) });
        if ((bool)AppendItem(new __Usual[1] { new __Usual((object)action) }))
        {
            return NextMenuId;
        }
        // Returns 0 when the button was not added, for instance because the user lacks the rights.
        return 0;
    }
    public virtual void AppendItemAndRegister([In] int nAID, [In] _Menu oMenu)
    {
        // The menu item is registered only if the toolbar accepted the button, so rights filtering
        // also keeps it out of the menu.
        if ((bool)AppendItem(new __Usual[1] { (__Usual)nAID }))
        {
            oMenu.RegisterItemByAID(nAID);
        }
    }
}
