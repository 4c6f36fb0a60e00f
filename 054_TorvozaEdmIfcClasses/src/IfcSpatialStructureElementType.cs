/*
 * Adds no columns of its own: LoadValues only passes the row on, so the load chain continues up to
 * IfcElementType.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public abstract partial class IfcSpatialStructureElementType : IfcElementType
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
