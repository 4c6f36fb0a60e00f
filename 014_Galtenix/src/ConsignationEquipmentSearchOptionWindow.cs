/*
 * Builds the option pane of the consignation equipment search: two columns of filter fields, all
 * bound to one container, and a stack of buttons beside them. Search copies the bound fields into
 * a fresh ConsignationEquipmentFilter and hands it to the search window that owns this pane.
 * Export is left to that window. Import opens an update dialog and then reruns Search with the
 * current fields. Whenever the pane gets focus, focus moves to the supplier field.
 */
using System.Diagnostics.CodeAnalysis;
using Library;
using Torvoza.Galtenix.Classes;
using Vo.Library;
using Vo.ProjectLibrary;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

public class ConsignationEquipmentSearchOptionWindow : DialogWindow
{
	/// <summary>
	/// VO's Init(oOwner, oProject, oOrder) as ConsignationEquipmentSearchWindow makes its option pane (pane 1, 250
	/// high): the search window it fills and exports, and the filter's fields in the container Search copies into a
	/// new ConsignationEquipmentFilter (the texts, the follow-up and its deadline range, one tick box per
	/// consignation status through SetIncludeStatus, and equipment not in consignation), labelled as the
	/// equipment list labels its columns; an order handed in fills the order text. Focus goes to the first field.
	/// Beside them the Search, Export to Excel and Import buttons reach the methods of the same names.
	/// </summary>
	public ConsignationEquipmentSearchOptionWindow(params Vulcan.__Usual[] args) : base(args)
	{
		// The first two arguments are required and are cast directly; any other type throws here.
		oSearchWin = (ConsignationEquipmentSearchWindow)__Usual.ToObject(args[0]);
		oProject = (Project)__Usual.ToObject(args[1]);
		// The order is optional: a missing third argument, or one that is not an Order, leaves it
		// null, and the order field starts empty.
		Order oOrder = args.Length > 2 ? __Usual.ToObject(args[2]) as Order : null;
		oContainer = new GUIElementDBItemContainer();
		DynamicGUIDrawer oDrawer = new DynamicGUIDrawer();
		oGE = new GUIElementText();
		// The supplier field is kept in oGE, which is the field FocusChange focuses.
		oDrawer.Add(Languages.Language.GetLang("LANG_SUPPLIER"), oContainer.bind(__Usual.op_Implicit(oGE), new __Symbol("TEXTVALUE"), new __Symbol("SUPPLIER")));
		GUIElementText oOrderGE = new GUIElementText();
		if (oOrder != null)
		{
			oOrderGE.DefaultVal = oOrder.No;
		}
		oDrawer.Add(Languages.Language.GetLang("LANG_ORDER"), oContainer.bind(__Usual.op_Implicit(oOrderGE), new __Symbol("TEXTVALUE"), new __Symbol("ORDER")));
		oDrawer.Add(Languages.Language.GetLang("LANG_AGREEMENT"), oContainer.bind(__Usual.op_Implicit(new GUIElementText()), new __Symbol("TEXTVALUE"), new __Symbol("AGREEMENT")));
		oDrawer.Add(Languages.Language.GetLang("LANG_ROOM"), oContainer.bind(__Usual.op_Implicit(new GUIElementText()), new __Symbol("TEXTVALUE"), new __Symbol("ROOM")));
		oDrawer.Add(Languages.Language.GetLang("LANG_ARTICLE"), oContainer.bind(__Usual.op_Implicit(new GUIElementText()), new __Symbol("TEXTVALUE"), new __Symbol("ARTICLE")));
		oDrawer.Add(Languages.Language.GetLang("LANG_BIM_ID"), oContainer.bind(__Usual.op_Implicit(new GUIElementText()), new __Symbol("TEXTVALUE"), new __Symbol("BIMID")));
		oDrawer.Add(Languages.Language.GetLang("LANG_BARCODE"), oContainer.bind(__Usual.op_Implicit(new GUIElementText()), new __Symbol("TEXTVALUE"), new __Symbol("BARCODE")));
		oDrawer.Add(Languages.Language.GetLang("LANG_SERIAL_NO"), oContainer.bind(__Usual.op_Implicit(new GUIElementText()), new __Symbol("TEXTVALUE"), new __Symbol("SERIALNO")));
		oDrawer.Add(Languages.Language.GetLang("LANG_ALT_ID"), oContainer.bind(__Usual.op_Implicit(new GUIElementText()), new __Symbol("TEXTVALUE"), new __Symbol("ALTID")));
		// The first column starts 10 from the left, with its top 10 below the canvas height.
		BoundingBox oBB = oDrawer.Draw(this, new Point(10, VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(CanvasArea), "Height") - 10));
		oDrawer = new DynamicGUIDrawer();
		oDrawer.Add(Languages.Language.GetLang("LANG_FOLLOWUP"), oContainer.bind(__Usual.op_Implicit(new GUIElementLogical()), new __Symbol("CHECKED"), new __Symbol("FOLLOWUP")));
		oDrawer.Add(Languages.Language.GetLang("LANG_FOLLOWUP_BY"), oContainer.bind(__Usual.op_Implicit(new GUIElementText()), new __Symbol("TEXTVALUE"), new __Symbol("FOLLOWUPBY")));
		oDrawer.Add(Languages.Language.GetLang("LANG_DEADLINE") + " " + Languages.Language.GetLang("LANG_FROM"), oContainer.bind(__Usual.op_Implicit(new GUIElementDateTimePicker()), new __Symbol("SELECTEDDATE"), new __Symbol("DEADLINEFROM")));
		oDrawer.Add(Languages.Language.GetLang("LANG_DEADLINE") + " " + Languages.Language.GetLang("LANG_TO"), oContainer.bind(__Usual.op_Implicit(new GUIElementDateTimePicker()), new __Symbol("SELECTEDDATE"), new __Symbol("DEADLINETO")));
		// One tick box is added per status option. Each one is bound through the container's
		// IncludeStatus method, with the status string as its extra argument, instead of to a
		// property.
		__Array aStatuses = ((ConsignationManager)oProject.ConsignationManager).ConsignationEquipmentStatusOptions;
		// ALen counts from 1 but __GetElement takes a zero-based index, so i - 1 is used. With
		// three statuses, i runs 1..3 and reads elements 0, 1 and 2.
		for (int i = 1; i <= (int)VulcanRTFuncs.Functions.ALen(aStatuses); i++)
		{
			oDrawer.Add((string)aStatuses.__GetElement(i - 1), oContainer.bindMethod(__Usual.op_Implicit(new GUIElementLogical()), new __Symbol("CHECKED"), "IncludeStatus", aStatuses.__GetElement(i - 1)));
		}
		oDrawer.Add(Languages.Language.GetLang("LANG_NOT_IN_CONSIGNATION"), oContainer.bind(__Usual.op_Implicit(new GUIElementLogical()), new __Symbol("CHECKED"), new __Symbol("NOTINCONSIGNATION")));
		// The second column starts 30 to the right of the first and is aligned with its top.
		BoundingBox oBB2 = oDrawer.Draw(this, new Point(oBB.Right + 30, oBB.Top));
		// The buttons sit 30 right of the second column. The first is 20 below the first column's
		// top, and each next one is 30 lower (top 240 gives 220, 190, 160). The 20-high buttons
		// are therefore 10 apart.
		int nX = (int)oBB2.Right + 30;
		int nY = (int)oBB.Top - 20;
		foreach (string[] aButton in new[] { new[] { "SEARCH", "LANG_SEARCH" }, new[] { "EXPORT2EXCEL", "LANG_EXPORT_TO_EXCEL" }, new[] { "IMPORTFROMEXCEL", "LANG_IMPORT" } })
		{
			PushButton oButton = new PushButton(this, -1, new Point(nX, nY), new Dimension(120, 20));
			// The symbol in the HyperLabel is the method name the button reaches; the second
			// string is a language key for its caption.
			oButton.HyperLabel = new HyperLabel(new __Symbol(aButton[0]), Languages.Language.GetLang(aButton[1]));
			nY -= 30;
		}
	}
    private const int POINTER_HOURGLASS = 5;
    private const int POINTER_ARROW = 6;

    private Project oProject;
    protected GUIElementDBItemContainer oContainer;
    protected ConsignationEquipmentSearchWindow oSearchWin;
    protected GUIElement oGE;

    [ClipperCallingConvention(new string[] { "oEvent" })]
    public override __Usual FocusChange(params __Usual[] a)
    {
        // The event is optional; with no argument the default __Usual is passed on.
        var oEvent = a != null && a.Length > 0 ? a[0] : default(__Usual);
        global::Library.Functions.DebugOutput(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "GotFocus"));
        // Focus moves to the supplier field only when the event reports gaining focus. The event
        // is still passed to the base handler in both cases.
        if ((bool)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "GotFocus"))
        {
            oGE.SetFocus();
        }
        return base.FocusChange(oEvent);
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void Export2Excel(params __Usual[] a)
    {
        oSearchWin.Export2Excel();
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void Search(params __Usual[] a)
    {
        // The pointer is switched to POINTER_HOURGLASS for the search and set to POINTER_ARROW
        // once oSearchWin.Search returns.
        this.Pointer = new Vulcan.VO.Pointer(POINTER_HOURGLASS);
        // A new filter is made on each search, so no values carry over from an earlier search
        // except through the bound fields.
        var oFilter = new ConsignationEquipmentFilter();
        oContainer.SaveToItem(oFilter);
        oSearchWin.Search(oFilter);
        this.Pointer = new Vulcan.VO.Pointer(POINTER_ARROW);
    }

    public virtual void ImportFromExcel()
    {
        // The dialog gets this window's handle and the project held since construction.
        var dialog = new ConsignationExcelUpdaterDialog(GetHandle(), oProject);
        dialog.Show(3);
        // After Show returns, the search is rerun from the current fields so the list is rebuilt.
        Search();
    }

}
