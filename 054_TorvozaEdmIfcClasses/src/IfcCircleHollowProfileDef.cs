using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>Entity (subtype of IfcCircleProfileDef) for CircleHollowProfileDef representation</summary>
    /// <remarks>CircleHollowProfileDef</remarks>
    /// <developers>IfcEntities.cs c#-template</developers>
    public class IfcCircleHollowProfileDef : IfcCircleProfileDef
    {
        #region Attributes
        /// <summary>PROFILE DEFINITION (IfcCircleHollowProfileDef): THICKNESS OF THE PROFILE. MUST BE GREATER THAN ZERO.</summary>
        /// <remarks>WallThickness</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcPositiveLengthMeasure)</developers>
        public IfcPositiveLengthMeasure WallThickness { get; private set; }
        #endregion Attributes

        #region Methods
        /// <summary>This method defines the Entity reading actions of the EDM system.</summary>
        /// <param name="row">Datarow that holds the parameters of the entity to be loaded</param>
        /// <developers>IfcEntities.cs c#-template</developers>
        protected override void LoadValues(DataRow row)
        {
            // The radius from the circle profile loader is set before the wall thickness.
            base.LoadValues(row);

            // The wall thickness is not checked against the radius, so a thickness larger than the
            // radius is loaded as it is.
            WallThickness = (IfcPositiveLengthMeasure)row.Field<decimal?>("WallThickness");

        }
        #endregion Methods
    }
}
