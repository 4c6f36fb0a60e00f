/*
 * Toolbar that attaches drop-down menus to buttons, including print menus built from report lists.
 * _aDropDownMenus holds one row per menu. __GetButtonDropDownMenu finds the menu for a button, and
 * Destroy tears down every menu before the toolbar itself. EnablePrintDropDown fills a
 * PrintSubMenu, and EnablePrintDropDownMenu wraps it in a ContextMenu and hands it to
 * EnableButtonDropDown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using VulcanRTFuncs;
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class _DropDownToolBar : _ToolBar
{
	public _DropDownToolBar(params Vulcan.__Usual[] args) : base(args) { }
    /// <summary>
    /// Two-column array. Column 0 holds the button item id and column 1 the menu object, which is
    /// set to null once destroyed.
    /// </summary>
    protected __Array _aDropDownMenus;
    [ClipperCallingConvention(new string[] { "hToolBar", "nItemId" })]
    public virtual __Usual __GetButtonDropDownMenu(params __Usual[] _p)
    {
        __Usual hToolBar = default(__Usual);
        __Usual nItemId = default(__Usual);
        if (_p != null && _p.Length > 0)
        {
            hToolBar = _p[0];
            if (_p.Length > 1)
            {
                nItemId = _p[1];
            }
        }
        // A zero handle, or an id that matches no row, yields null. Rows are scanned from the top
        // and the first match wins.
        if (hToolBar != (__Usual)IntPtr.Zero)
        {
            uint nLen = Functions.ALen(_aDropDownMenus);
            // The loop counts from 1 up to ALen. Element indices subtract 1 because __GetElement
            // is zero-based.
            for (uint nIndex = 1u; nIndex <= nLen; nIndex++)
            {
                if (_aDropDownMenus.__GetElement(new int[2] { (int)nIndex - 1, 0 }) == nItemId)
                {
                    return _aDropDownMenus.__GetElement(new int[2] { (int)nIndex - 1, 1 });
                }
            }
        }
        return new __Usual((object)null);
    }
    [ClipperCallingConvention(new string[] { })]
    public override __Usual Destroy(params __Usual[] _p)
    {
        int nLen = (int)Functions.ALen(_aDropDownMenus);
        for (int nIndex = 1; nIndex <= nLen; nIndex++)
        {
            if (Functions.Empty(_aDropDownMenus.__GetElement(new int[2] { nIndex - 1, 1 })))
            {
                continue;
            }
            Functions.__InternalSend(_aDropDownMenus.__GetElement(new int[2] { nIndex - 1, 1 }), "Destroy", new __Usual[0]);
            // Clearing the slot makes a second Destroy skip menus that are already destroyed.
            _aDropDownMenus.__SetElement(new __Usual((object)null), new int[2] { nIndex - 1, 1 });
        }
        return base.Destroy(new __Usual[0]);
    }
    public override void EnablePrintDropDown([In] int nToolbarAIDToAddDropDown, [In] _Menu oMenuToRegister, [In] IList<Torvoza.Galtenix.Classes.JrxmlReportInfo> aReports, [Vulcan.Internal.DefaultParameterValue(null, 0)] IList<Torvoza.Galtenix.Classes.JrxmlReportInfo> aCustomReports, [Vulcan.Internal.DefaultParameterValue(true, 0)] bool lAddExports)
    {
        PrintSubMenu oPrintSubMenu = new PrintSubMenu(new __Usual[2] { new __Usual((object)oProject), (__Usual)888 });
        // Custom reports are added to the submenu before the standard ones.
        oPrintSubMenu.AddCustomReports(aCustomReports, oMenuToRegister);
        oPrintSubMenu.AddReports(aReports, oMenuToRegister);
        if (lAddExports)
        {
            // Export entries are added only when lAddExports is set. The second argument tells
            // whether there is at least one standard report, so an empty aReports gives false.
            oPrintSubMenu.AddExportEntries(oMenuToRegister, aReports.Count > 0);
        }
        EnablePrintDropDownMenu(nToolbarAIDToAddDropDown, oPrintSubMenu);
    }
    public virtual void EnablePrintDropDownMenu([In] int nToolbarAIDToAddDropDown, [In] PrintSubMenu oPrintSubMenu)
    {
        ContextMenu con = new ContextMenu(new __Usual[4] { new __Usual((object)oPrintSubMenu), new __Usual((object)oProject), (__Usual)888, (__Usual)888 });
        EnableButtonDropDown(nToolbarAIDToAddDropDown, (_Menu)con, true);
    }
}
