using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>Entity (subtype of IfcConic) for Circle representation</summary>
    /// <remarks>Circle</remarks>
    /// <developers>IfcEntities.cs c#-template</developers>
    public class IfcCircle : IfcConic
    {
        #region Attributes
        /// <summary>CURVE DEFINITION (IfcCircle): MUST BE GREATER THAN ZERO.</summary>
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
            // The curve loader runs first, then the radius.
            base.LoadValues(row);

            // A null radius stays null; the code does not check that it is positive.
            Radius = (IfcPositiveLengthMeasure)row.Field<decimal?>("Radius");

        }
        #endregion Methods
    }
}
