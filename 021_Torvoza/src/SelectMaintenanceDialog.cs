/*
 * Creates a new maintenance item from the selector. A blank TdbMaintenance with ID 0 is edited in
 * a detail dialog, and only when that dialog returns OkButton (1) does it become oNewItem and
 * OKButton() run.
 */
using Languages;
using Torvoza.Galtenix.Classes;
using Vo.ProjectLibrary;
using Vulcan;
using TdbMaintenanceDetailDialog = Torvoza.Galtenix.Presentation.GUI.DialogContainers.TdbMaintenanceDetailDialog;

public class SelectMaintenanceDialog : SearchableListSelectorDialog
{
	public SelectMaintenanceDialog(params Vulcan.__Usual[] args) : base(args) { }

    private const int OkButton = 1;
    private const int ShowCentered = 3;

    public override void New(params __Usual[] arguments)
    {
        TdbMaintenance oMaintenance;
        TdbMaintenanceDetailDialog oWindow;
        oMaintenance = new TdbMaintenance(0, oProject);
        oWindow = new TdbMaintenanceDetailDialog(this.Owner, new __Usual(oProject), new __Usual(oMaintenance), (__Usual)false, (__Usual)true);
        oWindow.Caption = (__Usual)Language.GetLang("LANG_NEW");
        oWindow.Load(oMaintenance, true);
        oWindow.Show((__Usual)ShowCentered);
        // On any other result nothing more happens, and the new TdbMaintenance is dropped.
        if (oWindow.Result == (__Usual)OkButton)
        {
            oNewItem = oMaintenance;
            this.OKButton();
        }
    }
}
