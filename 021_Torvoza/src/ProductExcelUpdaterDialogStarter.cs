/*
 * Opens a product Excel updater dialog for a project by storing the project and then passing a
 * window-building callback to the dialog service.
 */
using Desktop.Common.Dialogs.Legacy;
using Torvoza.Galtenix.Classes;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;


[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class ProductExcelUpdaterDialogStarter
{
   protected Project oProject;

   public virtual IVulcanDialog BuildWindow(IntPtr oParentPointer, IEnumerable<object> oDialogParams)
   {
      return new ProductExcelUpdaterDialog(oParentPointer, this.oProject);
   }

   public virtual void Start(Project oProject)
   {
      // Set before ShowDialog, because BuildWindow reads this field when the service invokes it.
      this.oProject = oProject;
      VulcanDialogService.ShowDialog(new Func<IntPtr, IEnumerable<object>, IVulcanDialog>(this.BuildWindow));
   }
   public ProductExcelUpdaterDialogStarter()
   {
   }
   
}
