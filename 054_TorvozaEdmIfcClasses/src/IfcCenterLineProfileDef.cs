using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>Entity (subtype of IfcArbitraryOpenProfileDef) for CenterLineProfileDef representation</summary>
    /// <remarks>CenterLineProfileDef</remarks>
    /// <developers>IfcEntities.cs c#-template</developers>
    public class IfcCenterLineProfileDef : IfcArbitraryOpenProfileDef
    {
        #region Attributes
        /// <summary>PROFILE DEFINITION (IfcCenterLineProfileDef): THICKNESS OF THE PROFILE. MUST BE GREATER THAN ZERO.</summary>
        /// <remarks>Thickness</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcPositiveLengthMeasure)</developers>
        public IfcPositiveLengthMeasure Thickness { get; private set; }
        #endregion Attributes

        #region Methods
        /// <summary>This method defines the Entity reading actions of the EDM system.</summary>
        /// <param name="row">Datarow that holds the parameters of the entity to be loaded</param>
        /// <developers>IfcEntities.cs c#-template</developers>
        protected override void LoadValues(DataRow row)
        {
            // The open profile loader runs first, then the thickness.
            base.LoadValues(row);

            // A null thickness stays null; the code does not check that it is positive.
            Thickness = (IfcPositiveLengthMeasure)row.Field<decimal?>("Thickness");

        }
        #endregion Methods
    }
}
