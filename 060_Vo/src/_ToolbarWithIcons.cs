/*
 * Toolbar whose buttons use 16x16 icons loaded into oImageList rather than the project bitmap.
 * AppendItemAID looks up a project action (id minus 1024) and forwards its label, tooltip and
 * rights to AppendItemParams. Its second overload replaces the label text with custom text.
 * AppendItemParams checks rights, picks a menu id, adds the icon, appends the button and can
 * register a matching menu item. It returns the menu id, or 0 when nothing was added.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using VulcanRTFuncs;
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class _ToolbarWithIcons : _DropDownToolBar
{
    protected Vulcan.VO.ImageList oImageList;
    public virtual int AppendItemAID([In] int nAID, [In] Vulcan.VO.ResourceID oIconResourceId, [In] _Menu oRegisterWithMenu)
    {
        Torvoza.Galtenix.Classes.Action action = oProject.Action(checked(nAID - 1024));
        return AppendItemParams((__Symbol)action.HyperLabel.NameSym, Functions.AsString(action.HyperLabel.HelpContext), action.TipText, oIconResourceId, action.Permission, action.PermissionGroup, nAID, oRegisterWithMenu);
    }
    public virtual int AppendItemAID([In] int nAID, [In] string cCustomText, [In] Vulcan.VO.ResourceID oIconResourceId, [In] _Menu oRegisterWithMenu)
    {
        Torvoza.Galtenix.Classes.Action action = oProject.Action(checked(nAID - 1024));
        return AppendItemParams((__Symbol)action.HyperLabel.NameSym, cCustomText, action.TipText, oIconResourceId, action.Permission, action.PermissionGroup, nAID, oRegisterWithMenu);
    }
    public virtual int AppendItemParams([In] __Symbol symAction, [In] string cToolbarText, [In] string cToolTipText, [In] Vulcan.VO.ResourceID oIconResource, [In] int nPermission, [In] int nPermissionGroup, [In] int nMenuItemID, [In] _Menu oMenuToRegisterWith)
    {
        if (!_PermissionAddItem(nPermissionGroup, nPermission))
        {
            return 0;
        }
        // A menu id of 0 counts as empty and is replaced by a fresh id from the shared counter.
        if (Functions.Empty((__Usual)nMenuItemID))
        {
            nMenuItemID = _NextMenuId;
        }
        // The icon is added before AppendItem runs, so it stays in the image list even when the
        // append fails.
        int nImageIndex = (int)oImageList.Add(new __Usual[1] { new __Usual((object)new Vulcan.VO.Icon(new __Usual[4] { new __Usual((object)oIconResource), __Usual._NIL, (__Usual)16, (__Usual)16 })) });
        // Passing a menu id sends this call down the raw branch of _ToolBar.AppendItem, which does
        // no permission test. Rights were already checked above.
        if (!(bool)AppendItem(new __Usual[8] { (__Usual)nImageIndex, (__Usual)nMenuItemID, __Usual._NIL, __Usual._NIL, (__Usual)cToolbarText, __Usual._NIL, __Usual._NIL, (__Usual)16u }))
        {
            return 0;
        }
        AddTipText(new __Usual[3] { (__Usual)nImageIndex, (__Usual)nMenuItemID, (__Usual)cToolTipText });
        if (!Functions.Empty(new __Usual((object)oMenuToRegisterWith)))
        {
            // The menu label reuses the toolbar text and has an empty help context.
            HyperLabel label = new HyperLabel(new __Usual[4] { (__Usual)symAction, (__Usual)cToolbarText, (__Usual)cToolbarText, (__Usual)"" });
            oMenuToRegisterWith.RegisterItem(new __Usual[2] { (__Usual)nMenuItemID, new __Usual((object)label) });
        }
        return nMenuItemID;
    }
    [ClipperCallingConvention(new string[] { })]
    public virtual void AppendSeperator(params __Usual[] _p)
    {
        // A lone 0 with no menu id makes _ToolBar.AppendItem take its zero branch.
        AppendItem(new __Usual[1] { (__Usual)0 });
    }
}
