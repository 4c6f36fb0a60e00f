/*
 * Adds a curve width to a presentation style and implements IfcPresentationStyleSelect. LoadValues
 * lets IfcPresentationStyle read Name first. It then takes CurveWidth straight from the row as an
 * IfcSizeSelect, so the cell's value must be castable to that type.
 */
namespace Torvoza.Edm.IfcClasses
{
    using System.Data;
    
    /// <summary>
    /// IfcCurveStyle
    /// </summary>
    public class IfcCurveStyle : IfcPresentationStyle, IfcPresentationStyleSelect
    {
        #region attributes

        /// <summary>
        /// CurveWidth
        /// </summary>
        public IfcSizeSelect CurveWidth { get; private set; }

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
            this.CurveWidth = row.Field<IfcSizeSelect>("CurveWidth");  
        }

        #endregion        
    }
}
