/*
 * Subclasses the dynamic field selector only to swap its selection window: CreateSelectionWindow
 * returns an RFP2ExcelAttributeSelectionWindow built from this dialog and its project.
 */
using Vulcan;
using VO = Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Vo.ProjectLibrary;

namespace Torvoza.Galtenix {
    public class RFPDynFieldSelectorDialog : Vo.ProjectLibrary.DynFieldSelectorDialog {
        public RFPDynFieldSelectorDialog(Vulcan.VO.Window oOwner, Torvoza.Galtenix.Classes.Project oProject)
            : base(oOwner, Vulcan.__Usual.op_Implicit(oProject)) {
        }
        protected override Vo.ProjectLibrary.DynamicGUIElemsTreeSelectionWindow CreateSelectionWindow() {
            return new Excel.RFP2ExcelAttributeSelectionWindow(this, this.oProject);

        }
    }
}
