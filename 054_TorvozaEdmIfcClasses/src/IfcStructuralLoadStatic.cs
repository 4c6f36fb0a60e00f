/*
 * Adds no columns: LoadValues only forwards the row, so the static load types reach
 * IfcStructuralLoad and its Name.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public abstract partial class IfcStructuralLoadStatic : IfcStructuralLoad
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
