/// <summary>
/// Field selector that swaps in the Midafen 2 attribute tree for choosing component attributes.
/// </summary>
public class TdbDynFieldSelectorDialog : Vo.ProjectLibrary.DynFieldSelectorDialog
{
    public TdbDynFieldSelectorDialog(Vulcan.VO.Window oOwner, Torvoza.Galtenix.Classes.Project oProject) : base(oOwner, Vulcan.__Usual.op_Implicit(oProject))
    {
    }

    protected override Vo.ProjectLibrary.DynamicGUIElemsTreeSelectionWindow CreateSelectionWindow()
    {
        Vo.ProjectLibrary.DynamicGUIElemsTreeSelectionWindow result;

        //For midafen 2 dyn fields:
        result = new Torvoza.Galtenix.Excel.Midafen2ExcelAttributeSelectionWindow(this, this.oProject, "component");

        return result;
    }
}
