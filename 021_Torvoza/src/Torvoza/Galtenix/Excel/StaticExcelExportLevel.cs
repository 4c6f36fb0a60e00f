/*
 * Creates a built-in report level with no project. It sets its description, string id and built-in
 * flag, always reports itself as not editable and always uses tree image 5.
 */
using Torvoza.Galtenix.Classes;
using Languages;
using Torvoza.Galtenix.Dialog.Main;
using Vulcan.VO;

namespace Torvoza.Galtenix.Excel
{
    public class StaticExcelExportLevel : ReportLevel
    {
        #region Constructor
        public StaticExcelExportLevel(string cName, string cDescription, string cStringID)
            : base(0, cName, null)
        {
            this.cDescription = cDescription;
            this.cStrId = cStringID;
            lBuiltIn = true;
        }
        #endregion

        #region Accessors
        #region .. Publics ..
        public override bool Editable
        {
            get
            {
                // Always false, whatever the base class would allow.
                return false;
            }
        }
        public override int TreeImageIndex
        {
            get
            {
                return 5;
            }
        }
        #endregion
        #endregion
    }
}
