/*
 * Pairs a name with a curve font scaling ratio and implements IfcCurveFontOrScaledCurveFontSelect.
 * LoadValues, with no base call, converts Name from string and CurveFontScaling from decimal?. A
 * DBNull scaling cell reaches the IfcPositiveRatioMeasure conversion as null, and a stored double
 * rather than a decimal makes Field throw.
 */
namespace Torvoza.Edm.IfcClasses
{
    using System;
    using System.Data;
    
    /// <summary>
    /// IfcCurveStyleFontAndScaling
    /// </summary>
    public class IfcCurveStyleFontAndScaling : EdmInstance, IfcCurveFontOrScaledCurveFontSelect
    {
        #region attributes

        /// <summary>
        /// Name
        /// </summary>
        public IfcLabel Name { get; private set; }

        /// <summary>
        /// CurveFontScaling
        /// </summary>
        public IfcPositiveRatioMeasure CurveFontScaling { get; private set; }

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
            this.Name = row.Field<string>("Name");        
            this.CurveFontScaling = row.Field<System.Decimal?>("CurveFontScaling");        }

        #endregion        
    }
}
