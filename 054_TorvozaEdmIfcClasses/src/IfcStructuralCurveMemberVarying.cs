/*
 * Adds no columns: LoadValues only forwards the row to IfcStructuralCurveMember.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public partial class IfcStructuralCurveMemberVarying : IfcStructuralCurveMember
    #region Properties

    {
    #endregion //Properties
        protected override void LoadValues(DataRow row)
        #region LoadValues

        {
            base.LoadValues(row);

        }
    #endregion //LoadValues
    }
}
