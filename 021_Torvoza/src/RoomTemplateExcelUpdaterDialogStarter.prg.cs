/*
 * Opens the room template Excel updater dialog for a project. Start stores the project and passes
 * BuildWindow to VulcanDialogService.ShowDialog, which uses it to create the dialog.
 */
using Desktop;
using Desktop.Common.Dialogs.Legacy;
using Torvoza.Galtenix.Classes;
using System.Collections.Generic;

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class RoomTemplateExcelUpdaterDialogStarter
{
  protected Project oProject;

  public virtual IVulcanDialog BuildWindow(nint oParentPointer, IEnumerable<object> oDialogParams)
  {
    // The dialog parameters are ignored. The project comes from the field that Start set just
    // before showing the dialog.
    IVulcanDialog BuildWindowRet = new RoomTemplateExcelUpdaterDialog(oParentPointer, oProject);

    return BuildWindowRet;
  }

  public virtual void Start(Project oProject)
  {
    this.oProject = oProject;

    VulcanDialogService.ShowDialog(BuildWindow);
  }
}
