using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>Entity (subtype of IfcParameterizedProfileDef) for CShapeProfileDef representation</summary>
    /// <remarks>CShapeProfileDef</remarks>
    /// <developers>IfcEntities.cs c#-template</developers>
    public class IfcCShapeProfileDef : IfcParameterizedProfileDef
    {
        #region Attributes
        /// <summary>PROFILE DEFINITION (IfcCShapeProfileDef): THE OVERALL DIMENSION OF THE PROFILE GIVEN IN Y-DIRECTION AND MEASURED FROM THE INSIDE OF THE TOP FLANGE TO THE INSIDE OF THE BOTTOM FLANGE. MUST BE GREATER THAN ZERO.</summary>
        /// <remarks>Depth</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcPositiveLengthMeasure)</developers>
        public IfcPositiveLengthMeasure Depth { get; private set; }
        /// <summary>PROFILE DEFINITION (IfcCShapeProfileDef): THE OVERALL WIDTH (X-DIRECTION) OF THE PROFILE. MUST BE GREATER THAN ZERO.</summary>
        /// <remarks>Width</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcPositiveLengthMeasure)</developers>
        public IfcPositiveLengthMeasure Width { get; private set; }
        /// <summary>PROFILE DEFINITION (IfcCShapeProfileDef): THICKNESS OF THE PROFILE WITH ASSUMPTION, THAT THE THICKNESS OF TOP AND BOTTOM FLANGE ARE EQUAL MUST BE GREATER THAN ZERO.</summary>
        /// <remarks>WallThickness</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcPositiveLengthMeasure)</developers>
        public IfcPositiveLengthMeasure WallThickness { get; private set; }
        /// <summary>PROFILE DEFINITION (IfcCShapeProfileDef): THE TOTAL LENGTH OF ALL CENTRE LINES OF THE CROSS SECTION. MUST BE GREATER THAN ZERO.</summary>
        /// <remarks>Girth</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcPositiveLengthMeasure)</developers>
        public IfcPositiveLengthMeasure Girth { get; private set; }
        /// <summary>PROFILE DEFINITION (IfcCShapeProfileDef): THE RADIUS OF THE TRANSITION BETWEEN WEB AND FLANGE. MUST BE GREATER THAN ZERO.</summary>
        /// <remarks>InternalFilletRadius</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcPositiveLengthMeasure)</developers>
        public IfcPositiveLengthMeasure InternalFilletRadius { get; private set; }
        /// <summary>PROFILE DEFINITION (IfcCShapeProfileDef): THE DISTANCE ALONG THE X-AXIS FROM THE CENTRE OF GRAVITY OF THE CROSS SECTION TO THE CENTRE OF THE LEFT VERTICAL SIDE OF THE PROFILE. MUST BE GREATER THAN ZERO.</summary>
        /// <remarks>CentreOfGravityInX</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcPositiveLengthMeasure)</developers>
        public IfcPositiveLengthMeasure CentreOfGravityInX { get; private set; }
        #endregion Attributes

        #region Methods
        /// <summary>This method defines the Entity reading actions of the EDM system.</summary>
        /// <param name="row">Datarow that holds the parameters of the entity to be loaded</param>
        /// <developers>IfcEntities.cs c#-template</developers>
        protected override void LoadValues(DataRow row)
        {
            // The parameterized profile loader runs first, so the inherited profile attributes are
            // set before the C-shape dimensions.
            base.LoadValues(row);

            // Every dimension is read as a nullable decimal. The code does not check that a value
            // is above zero or that the dimensions agree with each other, such as the wall
            // thickness against the width.
            Depth = (IfcPositiveLengthMeasure)row.Field<decimal?>("Depth");
            Width = (IfcPositiveLengthMeasure)row.Field<decimal?>("Width");
            WallThickness = (IfcPositiveLengthMeasure)row.Field<decimal?>("WallThickness");
            Girth = (IfcPositiveLengthMeasure)row.Field<decimal?>("Girth");
            // An empty fillet radius in the row stays null instead of becoming zero.
            InternalFilletRadius = (IfcPositiveLengthMeasure)row.Field<decimal?>("InternalFilletRadius");
            CentreOfGravityInX = (IfcPositiveLengthMeasure)row.Field<decimal?>("CentreOfGravityInX");

        }
        #endregion Methods
    }
}
