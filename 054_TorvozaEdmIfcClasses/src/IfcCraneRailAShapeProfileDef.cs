/*
 * Holds the twelve dimensions of an A-shaped crane rail profile on top of the parameterized
 * profile base. LoadValues runs the base loader first, then reads each dimension in turn from a
 * same-named decimal column. Each value is assigned to an IfcPositiveLengthMeasure through that
 * type's conversion from decimal?. A DBNull cell reaches the conversion as null, and this method
 * checks neither null nor zero nor negative values.
 */
namespace Torvoza.Edm.IfcClasses
{
    using System;
    using System.Data;
    
    /// <summary>
    /// IfcCraneRailAShapeProfileDef
    /// </summary>
    public class IfcCraneRailAShapeProfileDef : IfcParameterizedProfileDef
    {
        #region attributes

        /// <summary>
        /// OverallHeight
        /// </summary>
        public IfcPositiveLengthMeasure OverallHeight { get; private set; }

        /// <summary>
        /// BaseWidth2
        /// </summary>
        public IfcPositiveLengthMeasure BaseWidth2 { get; private set; }

        /// <summary>
        /// Radius
        /// </summary>
        public IfcPositiveLengthMeasure Radius { get; private set; }

        /// <summary>
        /// HeadWidth
        /// </summary>
        public IfcPositiveLengthMeasure HeadWidth { get; private set; }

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
        /// BaseWidth4
        /// </summary>
        public IfcPositiveLengthMeasure BaseWidth4 { get; private set; }

        /// <summary>
        /// BaseDepth1
        /// </summary>
        public IfcPositiveLengthMeasure BaseDepth1 { get; private set; }

        /// <summary>
        /// BaseDepth2
        /// </summary>
        public IfcPositiveLengthMeasure BaseDepth2 { get; private set; }

        /// <summary>
        /// BaseDepth3
        /// </summary>
        public IfcPositiveLengthMeasure BaseDepth3 { get; private set; }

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
            // Field<decimal?> requires each cell to hold a decimal or DBNull. A column stored as
            // double raises InvalidCastException at this point rather than being converted.
            this.OverallHeight = row.Field<System.Decimal?>("OverallHeight");  
            this.BaseWidth2 = row.Field<System.Decimal?>("BaseWidth2");  
            this.Radius = row.Field<System.Decimal?>("Radius");  
            this.HeadWidth = row.Field<System.Decimal?>("HeadWidth");  
            this.HeadDepth2 = row.Field<System.Decimal?>("HeadDepth2");  
            this.HeadDepth3 = row.Field<System.Decimal?>("HeadDepth3");  
            this.WebThickness = row.Field<System.Decimal?>("WebThickness");  
            this.BaseWidth4 = row.Field<System.Decimal?>("BaseWidth4");  
            this.BaseDepth1 = row.Field<System.Decimal?>("BaseDepth1");  
            this.BaseDepth2 = row.Field<System.Decimal?>("BaseDepth2");  
            this.BaseDepth3 = row.Field<System.Decimal?>("BaseDepth3");  
            // Read last, so if any earlier column is missing or mistyped, the exception leaves
            // this property and any not yet assigned at their previous values.
            this.CentreOfGravityInY = row.Field<System.Decimal?>("CentreOfGravityInY");        
        }

        #endregion        
    }
}
