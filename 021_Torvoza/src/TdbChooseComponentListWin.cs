/*
 * List of systems and components that allows multiple selection and uses the TDB manager's
 * columns, all set up in the constructor. When it gains focus it changes the owning dialog's
 * default button before the base handles the event. Remove drops only editable records from the
 * item array.
 */
using System.Windows;
using Microsoft.VisualBasic;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using VulcanRTFuncs;

using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using Vo.Library;
using Torvoza.Galtenix.Library;

using System.Runtime.InteropServices;
using Window = Vulcan.VO.Window;


[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TdbChooseComponentListWin : AbstractTdbListWindowWithBoldSystems
{
    /// <summary>
    /// VO's Init(oOwner, oProject) as TdbFilePropertiesDialog makes its list of the file's systems and components:
    /// the TDB list's columns, several rows selectable (Remove).
    /// </summary>
    public TdbChooseComponentListWin(params __Usual[] args) : base(args)
    {
        DBRecordListWindowProperties oProperties = new DBRecordListWindowProperties();
        // Keying saved columns by class name keeps this list's column layout apart from other list
        // windows.
        oProperties.cUniqueSavedListColumnsKey = Functions.AsString(Functions.ClassName(this));
        oProperties.lMultipleSelect = true;
        SetProperties(oProperties);
        ClearColumns();
        AddColumns(((TdbManager)oProject.TdbManager).DbRecordColumns(new __Array(new __Usual[0])));
        BuildListView();
    }

    [ClipperCallingConvention(new string[] { "oFCE" })]
    public override __Usual FocusChange(params __Usual[] args)
    {
        __Usual RetVal;
        __Usual oFCE = default;
        if (args != null && args.Length > 0)
        {
            oFCE = args[0];
        }

        if (((bool)Functions.IVarGet(__Usual.ToObject(oFCE), "GotFocus")))
        {
            Library.Functions.DialogWindow_ChangeDefaultPB((DialogWindow)(__Usual.ToObject(this.Owner)), 1);
        }
        base.FocusChange(oFCE);
        RetVal = __Usual._NIL;
        return RetVal;
    }

    public override bool Remove(DBRecord oDBRecord)
    {
        bool RetVal;
        uint nPos = 0U;
        // A non-editable record stays, and a fixed Norwegian message says it is linked through
        // product type and cannot be removed; the result is then false.
        if (oDBRecord.Editable)
        {
            // AScan gives a 1-based position. ADel shifts later items up and ASize cuts the freed
            // last slot, so the array shrinks by one before the list view is told to remove the
            // row.
            nPos = Functions.AScan(aItems, __Usual.op_Implicit(oDBRecord));
            Functions.ADel(aItems, nPos);
            Functions.ASize(aItems, checked(Functions.ALen(aItems) - 1));
            _UpdateItem(oDBRecord, new __Symbol("REMOVE"));
        }
        else
        {
            Library.Functions.InformationBox(Languages.Language.GetLang("LANG_DELETE"), "Dette komponenete/systemet er tilknyttet via produkttype og kan ikke fjernes", (Window)this);
        }
        RetVal = nPos != 0;
        return RetVal;
    }
}
