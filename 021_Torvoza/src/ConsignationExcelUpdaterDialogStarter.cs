/*
 * Opens a dialog for a project. Start stores the project in a field and then hands BuildWindow to
 * VulcanDialogService.ShowDialog. The service calls BuildWindow back with a parent window handle,
 * and BuildWindow creates the ConsignationExcelUpdaterDialog from that handle and the stored
 * project. BuildWindow reads the field, so Start must assign it before the dialog opens. The
 * dialog parameters are not used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using System.Windows.Forms;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Vo.ProjectLibrary;

[System.Runtime.InteropServices.StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=CharSet.Auto)]
public class ConsignationExcelUpdaterDialogStarter
{
    private Torvoza.Galtenix.Classes.Project oProject;
    private Domain.EquipmentListType oListType;
    private Vo.Library.ListWindowCommon oListWindow;
    private Torvoza.Galtenix.Classes.Room oRoom;
        
    public virtual  Desktop.Common.Dialogs.Legacy.IVulcanDialog  BuildWindow (IntPtr oParentPointer, IEnumerable<object> oDialogParams) 
        
    {
        return new ConsignationExcelUpdaterDialog(oParentPointer, this.oProject);
        
    }
    
    public ConsignationExcelUpdaterDialogStarter() {}
    public virtual  void  Start (Torvoza.Galtenix.Classes.Project  oProject) 
        
    {
        
        this.oProject = oProject;
        Desktop.Common.Dialogs.Legacy.VulcanDialogService.ShowDialog(this.BuildWindow);
        
    }
    
}
