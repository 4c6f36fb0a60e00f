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
	public ConsignationEquipmentSearchOptionWindow(params Vulcan.__Usual[] args) : base(args) { }
    private const int POINTER_HOURGLASS = 5;
    private const int POINTER_ARROW = 6;

    private Project oProject;
    protected GUIElementDBItemContainer oContainer;
    protected ConsignationEquipmentSearchWindow oSearchWin;
    protected GUIElement oGE;

    [ClipperCallingConvention(new string[] { "oEvent" })]
    public override __Usual FocusChange(params __Usual[] a)
    {
        var oEvent = a != null && a.Length > 0 ? a[0] : default(__Usual);
        // Reads GotFocus for debug output; the next line reads it again for the check.
        global::Library.Functions.DebugOutput(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "GotFocus"));
        // Only passes focus on to oGE when the window gains focus, not when it loses it.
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
        // Shows the hourglass pointer during the search; if the search throws, the arrow is not
        // restored.
        this.Pointer = new Vulcan.VO.Pointer(POINTER_HOURGLASS);
        var oFilter = new ConsignationEquipmentFilter();
        // Copies the option fields from the container into a new filter, so each search starts
        // from the current inputs.
        oContainer.SaveToItem(oFilter);
        oSearchWin.Search(oFilter);
        this.Pointer = new Vulcan.VO.Pointer(POINTER_ARROW);
    }

    public virtual void ImportFromExcel()
    {
        var dialog = new ConsignationExcelUpdaterDialog(GetHandle(), oProject);
        dialog.Show(3);
        // Runs the search again so the import's updates show in the results.
        Search();
    }

}
