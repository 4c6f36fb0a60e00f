/*
 * Holds one visible and one invisible segment length, loaded from two decimal columns by a
 * LoadValues that makes no base call.
 */
namespace Torvoza.Edm.IfcClasses
{
    using System;
    using System.Data;
    
    /// <summary>
    /// IfcCurveStyleFontPattern
    /// </summary>
    public class IfcCurveStyleFontPattern : EdmInstance
    {
        #region attributes

        /// <summary>
        /// VisibleSegmentLength
        /// </summary>
        public IfcLengthMeasure VisibleSegmentLength { get; private set; }

        /// <summary>
        /// InvisibleSegmentLength
        /// </summary>
        public IfcPositiveLengthMeasure InvisibleSegmentLength { get; private set; }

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
            // VisibleSegmentLength goes to IfcLengthMeasure while InvisibleSegmentLength goes to
            // IfcPositiveLengthMeasure. Both come through Field<decimal?>, so each cell must be a
            // decimal or DBNull.
            this.VisibleSegmentLength = row.Field<System.Decimal?>("VisibleSegmentLength");  
            this.InvisibleSegmentLength = row.Field<System.Decimal?>("InvisibleSegmentLength");        }

        #endregion        
    }
}
