/*
 * Adds nothing to IfcDimensionCurveDirectedCallout. It declares no attributes, and its LoadValues
 * simply forwards the row, so all of its data comes from the base loader.
 */
namespace Torvoza.Edm.IfcClasses
{
    using System.Data;
    
    /// <summary>
    /// IfcDiameterDimension
    /// </summary>
    public class IfcDiameterDimension : IfcDimensionCurveDirectedCallout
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
