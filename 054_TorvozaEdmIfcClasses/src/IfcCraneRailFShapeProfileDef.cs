/*
 * Holds the nine dimensions of an F-shaped crane rail profile, loaded after the parameterized
 * profile base. LoadValues reads each one from its own decimal column and assigns it to an
 * IfcPositiveLengthMeasure through the conversion from decimal?. DBNull cells arrive as null, and
 * this method checks no sign or range.
 */
namespace Torvoza.Edm.IfcClasses
{
    using System;
    using System.Data;
    
    /// <summary>
    /// IfcCraneRailFShapeProfileDef
    /// </summary>
    public class IfcCraneRailFShapeProfileDef : IfcParameterizedProfileDef
    {
        #region attributes

        /// <summary>
        /// OverallHeight
        /// </summary>
        public IfcPositiveLengthMeasure OverallHeight { get; private set; }

        /// <summary>
        /// HeadWidth
        /// </summary>
        public IfcPositiveLengthMeasure HeadWidth { get; private set; }

        /// <summary>
        /// Radius
        /// </summary>
        public IfcPositiveLengthMeasure Radius { get; private set; }

        /// <summary>
        /// HeadDepth2
        /// </summary>
        public IfcPositiveLengthMeasure HeadDepth2 { get; private set; }

        /// <summary>
        /// HeadDepth3
        /// </summary>
        public IfcPositiveLengthMeasure HeadDepth3 { get; private set; }

        /// <summary>
        /// WebThickness
        /// </summary>
        public IfcPositiveLengthMeasure WebThickness { get; private set; }

        /// <summary>
        /// BaseDepth1
        /// </summary>
        public IfcPositiveLengthMeasure BaseDepth1 { get; private set; }

        /// <summary>
        /// BaseDepth2
        /// </summary>
        public IfcPositiveLengthMeasure BaseDepth2 { get; private set; }

        /// <summary>
        /// CentreOfGravityInY
        /// </summary>
        public IfcPositiveLengthMeasure CentreOfGravityInY { get; private set; }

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
            // Each Field<decimal?> call needs the column to exist and to hold a decimal or DBNull.
            // Otherwise Field throws and the remaining dimensions stay unassigned.
            this.OverallHeight = row.Field<System.Decimal?>("OverallHeight");  
            this.HeadWidth = row.Field<System.Decimal?>("HeadWidth");  
            this.Radius = row.Field<System.Decimal?>("Radius");  
            this.HeadDepth2 = row.Field<System.Decimal?>("HeadDepth2");  
            this.HeadDepth3 = row.Field<System.Decimal?>("HeadDepth3");  
            this.WebThickness = row.Field<System.Decimal?>("WebThickness");  
            this.BaseDepth1 = row.Field<System.Decimal?>("BaseDepth1");  
            this.BaseDepth2 = row.Field<System.Decimal?>("BaseDepth2");  
            // The F-shape reads no BaseWidth or BaseDepth3 column, unlike the A-shape loader, so a
            // shared table need not carry them for this type.
            this.CentreOfGravityInY = row.Field<System.Decimal?>("CentreOfGravityInY");        
        }

        #endregion        
    }
}
