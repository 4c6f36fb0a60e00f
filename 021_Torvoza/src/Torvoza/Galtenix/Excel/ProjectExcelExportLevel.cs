/*
 * Creates a built-in report level bound to a project: the base gets 0, the name and the project,
 * then the description, string id and built-in flag are set, and the tree icon is image 5.
 */
using Torvoza.Galtenix.Classes;
using Languages;
using Torvoza.Galtenix.Dialog.Main;
using Vulcan.VO;

namespace Torvoza.Galtenix.Excel
{
    public class ProjectExcelExportLevel : ReportLevel
    {
        #region Constructor
        public ProjectExcelExportLevel(Project oProject, string cName, string cDescription, string cStringID)
            : base(0, cName, oProject)
        {
            this.cDescription = cDescription;
            this.cStrId = cStringID;
            lBuiltIn = true;
        }
        #endregion

        #region Accessors
        public override int TreeImageIndex
        {
            get
            {
                return 5;
            }
        }
        #endregion
    }
}
