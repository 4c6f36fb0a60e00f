/*
 * Abstract solid-model base that adds no columns and implements IfcBooleanOperand. Its LoadValues
 * only forwards the row to IfcGeometricRepresentationItem, which is how subclasses such as
 * IfcCsgSolid receive their geometric attributes.
 */
namespace Torvoza.Edm.IfcClasses
{
    using System.Data;
    
    /// <summary>
    /// IfcSolidModel
    /// </summary>
    public abstract class IfcSolidModel : IfcGeometricRepresentationItem, IfcBooleanOperand
    {
        #region attributes

        #endregion

        #region inverse attributes

        #endregion

        #region entity referneces

        #endregion

        #region entity refernece access

        #endregion

        #region entity loading

        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
        }

        #endregion        
    }
}
