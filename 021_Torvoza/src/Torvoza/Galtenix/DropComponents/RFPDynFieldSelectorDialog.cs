/*
 * Supplies a dynamic-field selector dialog whose tree selection window is an RFP-to-Excel
 * attribute selection window instead of the base dialog's own, created with this dialog as owner
 * and the dialog's project.
 */
using System.Windows.Forms;
using Vulcan;
using Vulcan.VO;
using Vo.ProjectLibrary;
using Vo.Library;
using Torvoza.Galtenix.Classes;

using ListVar = Vulcan.__Array;
using UsualVar = Vulcan.__Usual;

namespace Torvoza.Galtenix.DropComponents
{
public class RFPDynFieldSelectorDialog : Vo.ProjectLibrary.DynFieldSelectorDialog
{
    public RFPDynFieldSelectorDialog(Vulcan.VO.Window oOwner, Torvoza.Galtenix.Classes.Project oProject) : base(oOwner,oProject)
    {
    }
    
    protected override Vo.ProjectLibrary.DynamicGUIElemsTreeSelectionWindow CreateSelectionWindow()
    {
        DynamicGUIElemsTreeSelectionWindow oDDSW;
        
        oDDSW = new Torvoza.Galtenix.Excel.RFP2ExcelAttributeSelectionWindow(this, oProject);
        
        return oDDSW;
    }

}
}
