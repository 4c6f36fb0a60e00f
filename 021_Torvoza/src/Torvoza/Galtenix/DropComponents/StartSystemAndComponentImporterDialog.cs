/*
 * Opens the system and component importer dialog through VulcanDialogService. Start stores the
 * project first, because BuildWindow is handed to the service as a callback and reads that field
 * when it creates the dialog.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using Vulcan;
using Vulcan.VO;
using Desktop.Common;

using Desktop.Common.Dialogs.Legacy;

using Torvoza.Galtenix.Classes;


namespace Torvoza.Galtenix.DropComponents
{
	public class StartSystemAndComponentImporterDialog
	{
        Project oProject;

        /// <summary>
        /// The dialog parameters are not used; only the parent handle and the stored project reach
        /// the dialog.
        /// </summary>
        public virtual IVulcanDialog BuildWindow(IntPtr oParentPointer, System.Collections.Generic.IEnumerable<Object> oDialogParams)
        {
            IVulcanDialog oWindow;
            
            oWindow = new SystemAndComponentImporterDialog(oParentPointer, oProject);
            
            return oWindow;
        }
        
        
        public virtual void Start(Project oProject)
        {
            this.oProject = oProject;
            VulcanDialogService.ShowDialog(BuildWindow);
        }
       
    }
}
