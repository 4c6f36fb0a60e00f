/*
 * Builds and fills a detail dialog for a consignation order equipment record, or for several
 * records at once when check boxes are on. _DrawControls lays the controls out on DynamicGUIDrawer
 * panels, binds each one to a record field, and passes the drawn elements to _PostDrawControls.
 * Load fills an empty status with the first status option before the base load, then enables or
 * disables the two identifier fields depending on the record's Individ value. Load uses oGE1 and
 * oGE2, which _DrawControls assigns in its single-record branch.
 */
using System.Windows.Forms;
using VulcanVOGUIClasses;
using VulcanVOWin32APILibrary;
using Vo.ProjectLibrary;
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;
using Infrastructure.Preferences;

#region << Project >>
using Torvoza.Galtenix.Classes;
#endregion

    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class ConsignationEquipmentDetailDialog : MultipleDBItemDetailDialog
{
        // Drawn on Load in the layout its callers load it in; they wait for OK (Result 1).
        public ConsignationEquipmentDetailDialog(params Vulcan.__Usual[] args) : base(true, args) { lAddOkCancelButtons = true; }

    /// <summary>
    /// Bound to ALTERNATIVID and kept as a field so Load can disable it or overwrite its text after
    /// loading.
    /// </summary>
    protected GUIElement oGE1;

    /// <summary>
    /// Bound to SERIALNO and handled by Load the same way as oGE1.
    /// </summary>
    protected GUIElement oGE2;

    public override void _DrawControls(params __Usual[] a)
    {
        //Local Vars:
        DynamicGUIDrawer oPanel;
        ConsignationManager oConsigMan;
        uint iHeight;
        GUIElementComboBox oCB;
        BoundingBox oNotes = default;
        Dimension oIndentHeader = new Dimension(new __Usual[]{200, 20});
        string cCustomAltIdName = "";
        oConsigMan = (ConsignationManager) oProject.ConsignationManager;
        oPanel = new DynamicGUIDrawer();
        // In single-record mode, room and article are shown read-only and the alternative ID and
        // serial number can be edited. In multiple-edit mode, a description panel is drawn in
        // their place.
        if (!lWithCheckBoxes)
        {
            // For editing
            oContainer = new Vo.ProjectLibrary.GUIElementDBItemContainer();
            cCustomAltIdName = oProject.AppData.GetPreferenceValue("alt-id-custom");
            oPanel.Add(new __Usual[]{Languages.Language.GetLang("LANG_ROOM"), oContainer.bindOnlyRead(Vulcan.__Usual.op_Implicit(new GUIElementText(oIndentHeader)), new __Symbol("TEXTVALUE"), new __Symbol("ROOMTEXT"))});
            oPanel.Add(new __Usual[]{Languages.Language.GetLang("LANG_ARTICLE"), oContainer.bindOnlyRead(Vulcan.__Usual.op_Implicit(new GUIElementText(oIndentHeader)), new __Symbol("TEXTVALUE"), new __Symbol("ARTICLETEXT"))});
            // These two use bind rather than bindOnlyRead, so they can be edited.
            oGE1 = (GUIElement) __Usual.ToObject(oContainer.bind(Vulcan.__Usual.op_Implicit(new GUIElementText(oIndentHeader)), new __Symbol("TEXTVALUE"), new __Symbol("ALTERNATIVID")));
            oGE2 = (GUIElement) __Usual.ToObject(oContainer.bind(Vulcan.__Usual.op_Implicit(new GUIElementText(oIndentHeader)), new __Symbol("TEXTVALUE"), new __Symbol("SERIALNO")));
            oPanel.Add(new __Usual[]{(!VulcanRTFuncs.Functions.Empty(cCustomAltIdName)) ? cCustomAltIdName : Languages.Language.GetLang("LANG_ALT_ID"), Vulcan.__Usual.op_Implicit(oGE1)});
            oPanel.Add(new __Usual[]{Languages.Language.GetLang("LANG_SERIAL_NO"), Vulcan.__Usual.op_Implicit(oGE2)});
            this.Size = new Dimension(new __Usual[]{340, 400});
        }
        else
        {
            // For Multiple edit
            oPanel.Add(new __Usual[]{
                    __Usual.op_Implicit(new GUIElementFixedText(new __Usual[]{
                        Languages.Language.GetLang("LANG_EDIT_MULTIPLE_DESC"), new Dimension(new __Usual[]{280, 40})}))
                });
            // The description is drawn at once, and its bounding box goes into oNotes. A new
            // drawer is then started, so the status controls form a second panel.
            oNotes = (BoundingBox) __Usual.ToObject(this.Draw(Vulcan.__Usual.op_Implicit(oPanel), new Point(new __Usual[]{10, VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Height") - 10})));
            oPanel = new DynamicGUIDrawer();
            this.Size = new Dimension(new __Usual[]{350, 310});
        }
        // The default value is the first status option, which is the same value Load puts into
        // records that have no status.
        oCB = new GUIElementComboBox(new __Usual[]{oConsigMan.ConsignationEquipmentStatusOptions, 4, oIndentHeader, __Usual._NIL, false});
        oCB.DefaultEnableVal = oConsigMan.ConsignationEquipmentStatusOptions.__GetElement(0);
        _AddControl(oPanel, Languages.Language.GetLang("LANG_STATUS"), oCB, new __Symbol("VALUE"), new __Symbol("STATUS"));
        _AddControl(oPanel, Languages.Language.GetLang("LANG_COMMENT"), new GUIElementMultiLine(new __Usual[]{new __Array(new __Usual[]{200, 4}), 2, __Usual._NIL, __Usual._NIL, __Usual.op_Implicit(this)}), new __Symbol("CURRENTTEXT"), new __Symbol("COMMENT"));
        _AddControl(oPanel, Languages.Language.GetLang("LANG_FOLLOWUP"), new GUIElementLogical(new __Usual[]{}), new __Symbol("VALUE"), new __Symbol("FOLLOWUP"));
        _AddControl(oPanel, Languages.Language.GetLang("LANG_RESPONSIBILITY"), new GUIElementText(new __Usual[]{oIndentHeader}), new __Symbol("CURRENTTEXT"), new __Symbol("FOLLOWUPBY"));
        _AddControl(oPanel, Languages.Language.GetLang("LANG_DEADLINE"), new GUIElementDateTimePicker(new __Usual[]{__Usual._NIL, __Usual._NIL, __Usual._NIL, oIndentHeader}), new __Symbol("VALUE"), new __Symbol("FOLLOWUPDEADLINE"));
        // oNotes is non-empty only after the multiple-edit branch. In that case the second panel
        // moves 40 lower. With a canvas height of 300, it is drawn at 250 here, against 290 in
        // single-record mode.
        if (!VulcanRTFuncs.Functions.Empty(oNotes))
        {
            iHeight = (uint) (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Height") - 40);
        }
        else
        {
            iHeight = (uint) VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Height");
        }
        // Because of checked, a height below 10 throws OverflowException instead of wrapping
        // around.
        oNotes = (BoundingBox) __Usual.ToObject(this.Draw(Vulcan.__Usual.op_Implicit(oPanel), new Point(new __Usual[]{10, checked(iHeight - 10u)})));
        _PostDrawControls(oPanel.GUIElements);
    }
    public override bool Load(DBRecord oItem, bool lForceReload)
    {
        bool a, lRes = default;
        bool lStatusSet = false;
        ConsignationOrderEquipment oConsigOrdEquip;
        // An empty item returns false, and the controls are left as they are.
        if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oItem)))
        {
            a = false;
        }
        else
        {
            oConsigOrdEquip = (ConsignationOrderEquipment) oItem;
            // The status is filled in before base.Load, so the combo box shows it. lStatusSet
            // records that this happened.
            if (VulcanRTFuncs.Functions.Empty(oConsigOrdEquip.Status))
            {
                ConsignationManager oConsigMan = (ConsignationManager) oProject.ConsignationManager;
                oConsigOrdEquip.Status = (string) oConsigMan.ConsignationEquipmentStatusOptions.__GetElement(0);
                lStatusSet = true;
            }
            lRes = base.Load(oItem, lForceReload);
            // This runs after base.Load, so for records without Individ the placeholder text
            // replaces the values that were just bound.
            if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oConsigOrdEquip.Individ)))
            {
                this.oGE1.Control.Disable();
                this.oGE2.Control.Disable();
                this.oGE1.Control.TextValue = Languages.Language.GetLang("LANG_NOT_INDIVIDUAL");
                this.oGE2.Control.TextValue = Languages.Language.GetLang("LANG_NOT_INDIVIDUAL");
            }
            else
            {
                this.oGE1.Control.Enable();
                this.oGE2.Control.Enable();
            }
            this.Caption = Languages.Language.GetLang("LANG_EDIT");
            if (lStatusSet)
            {
                // The dialog is flagged as changed because the status was filled in here, not
                // entered by the user.
                this.lHasChanged = true;
            }
            a = lRes;
        }
        return a;
    }
}
