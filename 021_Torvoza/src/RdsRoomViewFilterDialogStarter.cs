/*
 * Opens the room view-filter admin window for a project after dealing with unsaved changes in the
 * project's RFP window cache. If the cache manager reports changed children, the user is asked
 * whether to save them. Yes saves them through a SqlExecuter, and the cache is then invalidated
 * whichever answer was given. BuildWindow reads the oProject field, so Start assigns it before
 * ShowDialog calls BuildWindow back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using System.Windows.Forms;
using Vulcan.VO;

[System.Runtime.InteropServices.StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=CharSet.Auto)]
public class RdsRoomViewFilterDialogStarter
{
    protected Torvoza.Galtenix.Classes.Project oProject;
    
    public virtual  Desktop.Common.Dialogs.Legacy.IVulcanDialog  BuildWindow (IntPtr oParentPointer, IEnumerable<object> oDialogParams) 
        
    {
        Desktop.Common.Dialogs.Legacy.IVulcanDialog oDialog;
        // The window takes VO-style usual arguments: the owner handle, then the project.
        oDialog = new RfpViewAdminWindow(oParentPointer, __Usual.op_Implicit(oProject));
        return oDialog;
        
    }
    
    
    public RdsRoomViewFilterDialogStarter() {
        
    }
    
    public virtual   void Start (Torvoza.Galtenix.Classes.Project  oProject) 
        
    {
        
        Domain.DynGui.WindowCache oRFPWindowCache = null;
        Desktop.Common.DynGui.Manager.RdsCacheManager oCacheManager = null;
        string cConfirmMessage="";
        System.Windows.MessageBoxResult resultMessageBox = System.Windows.MessageBoxResult.Cancel;
        
        this.oProject = oProject;
        
        oCacheManager = new Desktop.Common.DynGui.Manager.RdsCacheManager(
                new Frontend.WPF.Services.MessageBoxService()
        );
        
        oRFPWindowCache = oProject.RFPWindowCache;
        // When nothing has changed, no question is asked and the cache is left as it is.
        if(oCacheManager.HasAnyChildrenChanged(oRFPWindowCache))
        {
            cConfirmMessage = oCacheManager.ConfirmSavingCacheMessage;
            resultMessageBox = System.Windows.MessageBox.Show(
                cConfirmMessage, 
                Languages.Language.GetLang("LANG_DYNAMIC_GUI_HAS_CHANGED"),
                System.Windows.MessageBoxButton.YesNo,
                System.Windows.MessageBoxImage.Question
            );
            if(resultMessageBox == System.Windows.MessageBoxResult.Yes)
            {
                oCacheManager.Save(oRFPWindowCache, new Torvoza.Galtenix.Library.SqlExecuter());
            }
            // Runs whether or not the user chose to save, but only when something had changed.
            oCacheManager.InvalidateCache(this.oProject.VOAppData);
        }
        
        
        
        Desktop.Common.Dialogs.Legacy.VulcanDialogService.ShowDialog(BuildWindow);
        
        
    }
    
}
