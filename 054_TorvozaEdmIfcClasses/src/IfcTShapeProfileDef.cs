using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// A profile definition defined by a rooted T-shape with tapered flanges for hot-rolled sections.
    /// <para>
    /// NOTE: For various reasons the terminology used in the implementation section is analogous to the 
    /// terminology used for similar profiles in IfcAngleDefinition and IfcZShapeProfileDef (root at centroid
    /// of the of the "wagon wheel").
    /// </para>
    /// </summary>
    public class IfcTShapeProfileDef : IfcParameterizedProfileDef
    {
        /// <summary>
        /// Depth of the profile.
        /// </summary>
        public IfcPositiveLengthMeasure Depth { get; private set; }

        /// <summary>
        /// Width of the flange. NOTE: Flange width is at top or bottom depending on whether web is above or below
        /// datum of profile (steel fabricators may refer to this as top or bottom flange depending on orientation, but
        /// it is the same key parameter). NOTE: T-shapes are usually formed by welding the web on to the bottom
        /// flange which is in effect top flange when the section is inverted.
        /// </summary>
        public IfcPositiveLengthMeasure FlangeWidth { get; private set; }

        /// <summary>
        /// Average web width (for rolled sections average will be equal to constant). (Part of thickness).
        /// </summary>
        public IfcPositiveLengthMeasure WebThickness { get; private set; }

        /// <summary>
        /// Average flange thickness (for rolled sections average will be equal to constant). (Part of thickness).
        /// </summary>
        public IfcPositiveLengthMeasure FlangeThickness { get; private set; }
        
        /// <summary>
        /// Internal fillet radius between web and flange.
        /// </summary>
        public IfcPositiveLengthMeasure FilletRadius { get; private set; }
        
        /// <summary>
        /// Radius of flange outer edge (tip).
        /// </summary>
        public IfcPositiveLengthMeasure FlangeEdgeRadius { get; private set; }
        
        /// <summary>
        /// Radius of web edge (tip).
        /// </summary>
        public IfcPositiveLengthMeasure WebEdgeRadius { get; private set; }
        
        /// <summary>
        /// Slope of web casting draft. 
        /// </summary>
        public IfcPlaneAngleMeasure WebSlope { get; private set; }
        
        /// <summary>
        /// Slope of flange casting draft.
        /// </summary>
        public IfcPlaneAngleMeasure FlangeSlope { get; private set; }
        
        /// <summary>
        /// Distance to the center of gravity in the y-direction (part of cg parameters).
        /// </summary>
        public IfcPositiveLengthMeasure CentreOfGravityInY { get; private set; }
                
        /// <summary>
        /// Fills the T-shape dimensions from the row's decimal columns after the parent profile
        /// fields are loaded.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            // Runs first so the inherited profile attributes are set before this subclass adds its
            // own.
            base.LoadValues(row);

            // Each column is read as decimal? so a null cell does not throw in Field; what the
            // measure cast makes of null depends on its conversion operator.
            this.Depth = (IfcPositiveLengthMeasure) row.Field<decimal?>("Depth");
            this.FlangeWidth = (IfcPositiveLengthMeasure) row.Field<decimal?>("FlangeWidth");
            this.WebThickness = (IfcPositiveLengthMeasure) row.Field<decimal?>("WebThickness");
            this.FlangeThickness = (IfcPositiveLengthMeasure) row.Field<decimal?>("FlangeThickness");
            this.FilletRadius = (IfcPositiveLengthMeasure) row.Field<decimal?>("FilletRadius");
            this.FlangeEdgeRadius = (IfcPositiveLengthMeasure) row.Field<decimal?>("FlangeEdgeRadius");
            this.WebEdgeRadius = (IfcPositiveLengthMeasure) row.Field<decimal?>("WebEdgeRadius");
            // The two slopes are plane angles, not lengths, so they use IfcPlaneAngleMeasure
            // rather than the positive length type.
            this.WebSlope = (IfcPlaneAngleMeasure) row.Field<decimal?>("WebSlope");
            this.FlangeSlope = (IfcPlaneAngleMeasure) row.Field<decimal?>("FlangeSlope");
            // Only the y centre of gravity is read; this class has no x counterpart.
            this.CentreOfGravityInY = (IfcPositiveLengthMeasure) row.Field<decimal?>("CentreOfGravityInY");
        }
    }
}
