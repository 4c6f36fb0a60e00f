using Library;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Vulcan;
using VulcanRTFuncs;
using Vulcan.VO;
using Vo.Library;
using Vodrofus = Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Galtenix;
using galteNix;
using VulcanVOSystemClasses;
using VulcanVOWin32APILibrary;

using static Torvoza.Galtenix.Language.Language;

[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
public class ConsignationStatusListManager
{
    protected Vo.Library.HashMap oStatusMenuIdMap = null;
    protected Torvoza.Galtenix.Classes.Project oProject = null;
    protected Vodrofus.DBRecordListWindow oListWin = null;

    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oProject", "oListWin", "oStatusMenuIdMap" })]
    public ConsignationStatusListManager(params __Usual[] a)
    {
        __Usual uProject = default(__Usual);
        __Usual uListWin = default(__Usual);
        __Usual uStatusMenuIdMap = default(__Usual);
        if (a != null && a.Length > 0)
        {
            uProject = a[0];
            if (a.Length > 1)
            {
                uListWin = a[1];
                if (a.Length > 2)
                {
                    uStatusMenuIdMap = a[2];
                }
            }
        }
        this.oProject = (Torvoza.Galtenix.Classes.Project)__Usual.ToObject(uProject);
        this.oListWin = (Vodrofus.DBRecordListWindow)__Usual.ToObject(uListWin);
        this.oStatusMenuIdMap = (Vo.Library.HashMap)__Usual.ToObject(uStatusMenuIdMap);
    }

    public virtual bool MenuCommand(MenuCommandEvent oMCE)
    {
        if (VulcanRTFuncs.Functions.Empty(new __Usual(oMCE)))
        {
            return false;
        }
        // Menu item IDs and digit keys share one map, so a menu ID equal to a digit 1 to 9 would
        // collide with a Ctrl shortcut.
        if (oStatusMenuIdMap.ContainsKey(checked((uint)oMCE.ItemID)))
        {
            return SetStatus((string)oStatusMenuIdMap.Get(checked((uint)oMCE.ItemID)));
        }
        return false;
    }

    public virtual bool Open(bool lForceMultipleEdit)
    {
        if ((int)oProject.User.ConsignationRights > 1)
        {
            return false;
        }
        ConsignationEquipmentDetailDialog oDialog;
        __Array aSelected = oListWin.GetSelectedDBRecords();
        uint nCount = VulcanRTFuncs.Functions.ALen(aSelected);
        if (nCount == 0u)
        {
            return false;
        }
        oDialog = new ConsignationEquipmentDetailDialog(oListWin, oProject);
        // A single record opens in single-record mode unless the caller forces multiple edit; two
        // or more records always use multiple edit.
        if ((nCount == 1u) && (!(lForceMultipleEdit)))
        {
            oDialog.Load((DBRecord)__Usual.ToObject(aSelected.__GetElement(0)), true);
        }
        else
        {
            oDialog.LoadMultiple(aSelected);
        }
        oDialog.Show(3);
        if (oDialog.Result == 1)
        {
            // The record array is 1-based, so index i-1 reads element i; only refreshed when the
            // dialog returns 1.
            for (uint i = 1u; i <= nCount; i++)
            {
                this.oListWin._UpdateItem((DBRecord)__Usual.ToObject(aSelected.__GetElement(((int)i)-1)), new __Symbol("UPDATE"));
            }
            return true;
        }
        return false;
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual bool RemoveFromConsignation(params __Usual[] a)
    {
        if (!((int)oProject.User.ConsignationRights > 1))
        {
            DBItem oRecord;
            __Array aSelected = oListWin.GetSelectedDBRecords();
            uint nCount = VulcanRTFuncs.Functions.ALen(aSelected);
            if (nCount != 0u)
            {
                if (Library.Functions.YesNoBox(Language.GetLang("LANG_CONFIRM_CONTINUE"), Language.GetLang("LANG_REMOVE_FROM_CONSIGNATION_WARNING"), oListWin))
                {
                    // Pointer 5 is shown for the whole loop and set back to 6 afterwards; an
                    // exception inside the loop would leave it at 5.
                    this.oListWin.Pointer = new __Usual(new Pointer(5));
                    for (uint i = 1u; i <= nCount; i++)
                    {
                        oRecord = (DBItem)__Usual.ToObject(aSelected.__GetElement(((int)i)-1));
                        // Each record is cleared and saved one at a time, so a failing save leaves
                        // the earlier records already removed.
                        VulcanRTFuncs.Functions.IVarPut(oRecord, "RECEIVED", false);
                        VulcanRTFuncs.Functions.Send(new __Usual(oRecord), new __Symbol("SAVE"));
                        this.oListWin._UpdateItem((DBRecord)oRecord, new __Symbol("UPDATE"));
                    }
                    this.oListWin.Pointer = new __Usual(new Pointer(6));
                    return true;
                }
            }
        }
        return false;
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { "wKeyCode" })]
    public virtual bool OnKey(params __Usual[] a)
    {
        __Usual wKeyCode = default(__Usual);
        if (a != null && a.Length > 0)
        {
            wKeyCode = a[0];
        }
        uint i;
        if ((int)oProject.User.ConsignationRights > 1)
        {
            return false;
        }
        if (((VulcanVOWin32APILibrary.Functions.GetKeyState(17) < 0) && (wKeyCode >= 49)) && (wKeyCode <= 57))
        {
            // Keys 49 to 57 are the digits 1 to 9, so with Ctrl held (key state 17 negative) the
            // digit value itself is the map key, e.g. Ctrl+3 looks up key 3.
            i = (uint)VulcanRTFuncs.Functions.Val(VulcanRTFuncs.Functions.Chr((uint)wKeyCode));
            if (oStatusMenuIdMap.ContainsKey(i))
            {
                return SetStatus((string)oStatusMenuIdMap.Get(i));
            }
        }
        return false;
    }

    public virtual bool SetStatus(string cStatus)
    {
        DBItem oRecord;
        if ((int)oProject.User.ConsignationRights > 1)
        {
            return false;
        }
        // The pointer is changed before the selection is read, so it is set and reset even when
        // nothing is selected.
        this.oListWin.Pointer = new __Usual(new Pointer(5));
        __Array aSelected = oListWin.GetSelectedDBRecords();
        uint nCount = VulcanRTFuncs.Functions.ALen(aSelected);
        for (uint i = 1u; i <= nCount; i++)
        {
            oRecord = (DBItem)__Usual.ToObject(aSelected.__GetElement(((int)i)-1));
            VulcanRTFuncs.Functions.IVarPut(oRecord, "STATUS", cStatus);
            // Only records that saved are refreshed in the list; the result still reports true
            // when any record is selected, even if every save failed.
            if (oRecord.Save())
            {
                this.oListWin._UpdateItem((DBRecord)oRecord, new __Symbol("UPDATE"));
            }
        }
        this.oListWin.Pointer = new __Usual(new Pointer(6));
        return nCount != 0u;
    }

}
