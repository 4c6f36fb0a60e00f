/*
 * Shows standard_room rows in a list, filtered by a kind picked in a radio group: all, standard
 * rooms, RFP templates, surface treatment templates or one equipment list type. The constructor
 * reads its positional arguments and calls ConfigureDialog. ConfigureDialog settles which kinds
 * are offered from those flags and the project's switches, shrinks the list view to make room,
 * places one radio button per kind, preselects one and loads the rows. ButtonClick reloads the
 * rows whenever a radio button is clicked, and FillListView turns oRB.Value into a query. The
 * flags, oEquipmentListTypes and the button values are the state these methods share.
 */
using System.Collections.Generic;
using Vulcan;
using VO = Vulcan.VO;
using System.Runtime.CompilerServices;
using Torvoza.Galtenix.Classes;
using Domain;
using Torvoza.Galtenix.Library;
using Vo.Library;
using Language = Torvoza.Galtenix.Language;
using Array = Vulcan.__Array;
using usual = Vulcan.__Usual;

public class StandardRoomSelectorDialog : ListSelectorDialog {
    /// <summary>
    /// VO's Init(oOwner, oProject, lShowAll, lShowStandardRooms, oEquipmentListTypes, lShowRFPTemplates,
    /// lShowRoomSurfaceTreatmentTemplates), as RoomManager and the report options make it: the kinds of standard
    /// rooms the radio group offers (NIL for the equipment list types offers no equipment templates), then the
    /// list's columns, the radio group and the rows of the selected kind (ConfigureDialog).
    /// </summary>
	public StandardRoomSelectorDialog(params Vulcan.__Usual[] args) : base(args) {
        // Arguments 1 to 6 are read by position, so fewer than seven arguments throw
        // IndexOutOfRangeException.
        this.oProject = (Project)usual.ToObject(args[1]);
        this.lShowAll = args[2];
        this.lShowStandardRooms = args[3];
        // The as cast leaves the field null when the argument is NIL or not an
        // IList<EquipmentListType>, and null turns equipment templates off in ConfigureDialog.
        this.oEquipmentListTypes = usual.ToObject(args[4]) as IList<EquipmentListType>;
        this.lShowRFPTemplates = args[5];
        this.lShowRoomSurfaceTreatmentTemplates = args[6];
        // The equipment buttons' values start past the fixed kinds' 1-4 (all, standard rooms, RFP and surface
        // templates), so that FillListView tells them apart.
        this.EQUIPMENT_TEMPLATE_BASE = 5;
        this.ConfigureDialog();
    }

    private int EQUIPMENT_TEMPLATE_BASE;
    protected VO.RadioButtonGroup oRB;
    protected Project oProject;
    protected bool lShowAll;
    protected bool lShowStandardRooms;     //vorbestimmender Raum
    protected bool lShowRFPTemplates;
    protected bool lShowRoomSurfaceTreatmentTemplates;
    IList<EquipmentListType> oEquipmentListTypes;
    private void ConfigureDialog() {
        int iRowCount = 20;
        int ii;
        bool lShowEquipmentTemplates = oEquipmentListTypes != null;

        // The project's switches apply only when standard rooms are shown. The RFP and surface
        // flags are fields, so clearing them also drops those rows from the All query in
        // FillListView. The equipment flag is a local, so FillListView repeats the project check
        // itself.
        if (lShowStandardRooms) {
            if (lShowEquipmentTemplates && !this.oProject.IsEnableEquipmentTemplates) {
                lShowEquipmentTemplates = false;
            }

            if (lShowRFPTemplates && !this.oProject.IsEnableRFPTemplates) {
                lShowRFPTemplates = false;
            }

            if (lShowRoomSurfaceTreatmentTemplates && !this.oProject.IsEnableRoomSurfaceTreatmentTemplates) {
                lShowRoomSurfaceTreatmentTemplates = false;
            }

        }

        // With standard rooms as the only kind left, All would run the same template_type IS NULL
        // query as the standard room button, so it is not offered.
        if (lShowAll && lShowStandardRooms && !lShowEquipmentTemplates && !lShowRFPTemplates && !lShowRoomSurfaceTreatmentTemplates) {
            lShowAll = false;
        }



        this.Caption = Language.Language.GetLang("LANG_SHOW");


        this.aListViewColumFields = new Array("room_func_no", "name", "programmed_sqm", "id");
        this.aListViewColumNames = new Array(Language.Language.GetLang("LANG_CODE"), Language.Language.GetLang("LANG_STANDARDROOMNAME"), Language.Language.GetLang("LANG_STANDARDROM_AREA"), "");
        this.aListViewColumWidth = new Array(8, 16, 8, 0);

        this.BuildListView();

        // iRowCount starts at 20 and gains 20 per radio button. With All, standard rooms and two
        // equipment types it becomes 20+20+20+40 = 100, and the list view then loses 100+20 = 120
        // units of height.
        if (lShowAll) {
            iRowCount += 20;
        }

        if (lShowStandardRooms) {
            iRowCount += 20;
        }

        if (lShowEquipmentTemplates) {
            iRowCount += 20 * oEquipmentListTypes.Count;
        }

        if (lShowRFPTemplates) {
            iRowCount += 20;
        }

        if (lShowRoomSurfaceTreatmentTemplates) {
            iRowCount += 20;
        }

        oListView.OwnerAlignment = 0;

        this.oListView.Size = new VO.Dimension(VulcanRTFuncs.Functions.IVarGet(usual.ToObject(this.oListView.Size), "Width"), VulcanRTFuncs.Functions.IVarGet(usual.ToObject(this.oListView.Size), "Height") - iRowCount - 20);

        this.oListView.OwnerAlignment = 1408u;
        // ii keeps the full total as the group box height, because iRowCount is counted down as
        // the buttons are placed.
        ii = iRowCount;

        usual nListViewHeight = VulcanRTFuncs.Functions.IVarGet(usual.ToObject(this.oListView.Size), "Height");

        // Each entry pairs a button with the value that FillListView compares oRB.Value against.
        var aButtonRow = new Array();
        if (lShowAll) {
            // Buttons stack from the bottom up. In the example above, with list height H, All sits
            // at H+110, standard rooms at H+90 and the two equipment buttons at H+70 and H+50. All
            // of them lie within the group box spanning H+45 to H+145.
            aButtonRow.Add(new Array(new VO.RadioButton(__Usual.op_Implicit(this), 234, new VO.Point(15, nListViewHeight + iRowCount + 10), new VO.Dimension(200, 20), Language.Language.GetLang("LANG_ALL"), VulcanVOWin32APILibrary.Constants.WS_CLIPSIBLINGS), 1));
            iRowCount -= 20;
        }

        if (lShowStandardRooms) {
            aButtonRow.Add(new Array(new VO.RadioButton(__Usual.op_Implicit(this), 345, new VO.Point(15, nListViewHeight + iRowCount + 10), new VO.Dimension(200, 20), Language.Language.GetLang("LANG_STANDARD_ROOM"), VulcanVOWin32APILibrary.Constants.WS_CLIPSIBLINGS), 2));
            iRowCount -= 20;
        }

        if (lShowRFPTemplates) {
            aButtonRow.Add(new Array(new VO.RadioButton(__Usual.op_Implicit(this), 567, new VO.Point(15, nListViewHeight + iRowCount + 10), new VO.Dimension(200, 20), Language.Language.GetLang("LANG_RFP_TEMPLATES"), VulcanVOWin32APILibrary.Constants.WS_CLIPSIBLINGS), 3));
            iRowCount -= 20;
        }

        if (lShowRoomSurfaceTreatmentTemplates) {
            aButtonRow.Add(new Array(new VO.RadioButton(__Usual.op_Implicit(this), 568, new VO.Point(15, nListViewHeight + iRowCount + 10), new VO.Dimension(200, 20), Language.Language.GetLang("LANG_ROOM_SURFACE_TREATMENT_TEMPLATES"), VulcanVOWin32APILibrary.Constants.WS_CLIPSIBLINGS), 4));
            iRowCount -= 20;
        }

        if (lShowEquipmentTemplates) {
            // Every equipment button shares one control id; only the paired value tells them
            // apart, with index 0 mapping to EQUIPMENT_TEMPLATE_BASE, index 1 to 6 and so on.
            for (int iEquipmentListTypeIndex = 0; iEquipmentListTypeIndex <= oEquipmentListTypes.Count - 1; iEquipmentListTypeIndex++) {
                aButtonRow.Add(new Array(new VO.RadioButton(__Usual.op_Implicit(this), 456, new VO.Point(15, nListViewHeight + iRowCount + 10), new VO.Dimension(200, 20), global::Library.Functions.EscapeAmpersand(oEquipmentListTypes[iEquipmentListTypeIndex].Name) + " " + Language.Language.GetLang("LANG_TEMPLATES").ToLower(), VulcanVOWin32APILibrary.Constants.WS_CLIPSIBLINGS),
                                         EQUIPMENT_TEMPLATE_BASE + iEquipmentListTypeIndex));
                iRowCount -= 20;
            }
        }

        this.oRB = new VO.RadioButtonGroup(__Usual.op_Implicit(this), 123, new VO.Point(10, nListViewHeight + 45), new VO.Dimension(270, ii), Language.Language.GetLang("LANG_SHOW"));

        this.oRB.SetExStyle(32, true);
        this.oRB.SetStyle(VulcanVOWin32APILibrary.Constants.WS_CLIPSIBLINGS, true);
        this.oRB.FillUsing(aButtonRow);

        // The first kind offered is preselected, checked in the order standard rooms, RFP, surface
        // treatment, first equipment type. All is chosen only when none of those is shown.
        if(lShowStandardRooms) {
            this.oRB.Value = 2;
        }
        else if (lShowRFPTemplates) {
            this.oRB.Value = 3;
        }
        else if (lShowRoomSurfaceTreatmentTemplates) {
            this.oRB.Value = 4;
        }
        else if (lShowEquipmentTemplates) {
            this.oRB.Value = EQUIPMENT_TEMPLATE_BASE;
        }
        else {
            this.oRB.Value = 1;
        }
        this.oRB.Show();

        this.FillListView(null);
    }

    [Vulcan.Internal.ClipperCallingConvention(new [] { "oEvent" })]
    public override usual ButtonClick(params usual[] a) {
        var oEvent = a != null && a.Length > 0 ? a[0] : default(usual);

        // The base handling runs first. The rows are refilled only when the event's control is a
        // radio button, so other buttons leave the list as it is.
        base.ButtonClick(oEvent);

        if (VulcanRTFuncs.Functions.IsInstanceOf(usual.ToObject(VulcanRTFuncs.Functions.IVarGet(usual.ToObject(oEvent), "Control")), "RADIOBUTTON")) {
            this.FillListView(null);
        }

        return usual._NIL;
    }

    /// <summary>
    /// The passed query is ignored and replaced by one built from oRB.Value, run on the project's
    /// connection with aParams supplied for the ? placeholder.
    /// </summary>
    public override void FillListView(SQLQuery oQuery) {
        string cQuery = "";
        int id;
        Array aParams = null;

        // All combines the offered kinds into one query: untyped rooms plus, where shown, the RFP
        // and surface templates and the equipment templates. For equipment, only the first list
        // type is included, however many there are.
        if (this.oRB.Value == 1) {

            cQuery = "SELECT id, room_func_no, name, programmed_sqm FROM standard_room " +
                     " WHERE template_type IS NULL ";
            // This repeats the project check ConfigureDialog made on its local equipment flag,
            // since that flag is not kept.
            if (oEquipmentListTypes != null && oEquipmentListTypes.Count > 0 && (!lShowStandardRooms || this.oProject.IsEnableEquipmentTemplates)) {
                cQuery += " OR (template_type = 'E' AND equipment_list_type_id = ?)";
                aParams = new Array(oEquipmentListTypes[0].Id);
            }
            if (lShowRFPTemplates) {
                cQuery += " OR template_type = 'R'";
            }
            if (lShowRoomSurfaceTreatmentTemplates) {
                cQuery += " OR template_type = 'S'";
            }
            cQuery += " ORDER BY room_func_no";
        }
        else if (this.oRB.Value == 2) {
            cQuery = "SELECT * FROM standard_room WHERE template_type IS NULL ORDER BY room_func_no";
        }
        else if (this.oRB.Value == 3) {
            cQuery = "SELECT * FROM standard_room WHERE template_type='R' ORDER BY room_func_no";
        }
        else if (this.oRB.Value == 4) {
            cQuery = "SELECT * FROM standard_room WHERE template_type='S' ORDER BY room_func_no";
        }
        else if (oEquipmentListTypes.Count > 1) {
            cQuery = "SELECT * FROM standard_room WHERE template_type='E' AND equipment_list_type_id = ? ORDER BY room_func_no";
            // With several equipment types, the button value minus EQUIPMENT_TEMPLATE_BASE gives
            // the list index, so value 6 selects oEquipmentListTypes[1]. With one type, the else
            // branch uses index 0 directly.
            id = (int)this.oRB.Value - EQUIPMENT_TEMPLATE_BASE;
            aParams = new Array(oEquipmentListTypes[id].Id);
        }
        else {
            cQuery = "SELECT * FROM standard_room WHERE template_type='E' AND equipment_list_type_id = ? ORDER BY room_func_no";
            aParams = new Array(oEquipmentListTypes[0].Id);
        }

        oQuery = new SQLQuery(this.oProject.Connection, cQuery, aParams);

        // Rows reach the base only when the query succeeded, but the query is closed either way.
        if (oQuery.Success) {
            base.FillListView(oQuery);
        }

        oQuery.Close();
    }
}
