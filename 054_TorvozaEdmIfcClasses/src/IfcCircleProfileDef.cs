using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>Entity (subtype of IfcParameterizedProfileDef) for CircleProfileDef representation</summary>
    /// <remarks>CircleProfileDef</remarks>
    /// <developers>IfcEntities.cs c#-template</developers>
    public class IfcCircleProfileDef : IfcParameterizedProfileDef
    {
        #region Attributes
        /// <summary>PROFILE DEFINITION (IfcCircleProfileDef): THE RADIUS MEASURED FROM THE CENTRE OF THE PROFILE TO THE WALLS. MUST BE GREATER THAN ZERO.</summary>
        /// <remarks>Radius</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcPositiveLengthMeasure)</developers>
        public IfcPositiveLengthMeasure Radius { get; private set; }
        #endregion Attributes

        #region Methods
        /// <summary>This method defines the Entity reading actions of the EDM system.</summary>
        /// <param name="row">Datarow that holds the parameters of the entity to be loaded</param>
        /// <developers>IfcEntities.cs c#-template</developers>
        protected override void LoadValues(DataRow row)
        {
            // The profile loader runs first, then the radius.
            base.LoadValues(row);

            // A null radius stays null; it is not checked to be positive.
            Radius = (IfcPositiveLengthMeasure)row.Field<decimal?>("Radius");

        }
        #endregion Methods
    }
}
