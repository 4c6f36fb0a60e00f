using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>Complex entity (subtype of IfcBoundaryNodeCondition) for BoundaryNodeConditionWarping representation</summary>
    /// <remarks>BoundaryNodeConditionWarping</remarks>
    /// <developers>IfcEntities.cs c#-template</developers>
    public class IfcBoundaryNodeConditionWarping : IfcBoundaryNodeCondition
    {
        #region Attributes
        /// <summary>BOUNDARY NODE CONDITION WARPING DEFINITION: NODE POSITION</summary>
        /// <remarks>WarpingStiffness</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcWarpingMomentMeasure)</developers>
        public IfcWarpingMomentMeasure WarpingStiffness { get; private set; }
        #endregion Attributes

        #region Methods
        /// <summary>This method defines the Entity reading actions of the EDM system.</summary>
        /// <param name="row">Datarow that holds the parameters of the entity to be loaded</param>
        /// <developers>IfcEntities.cs c#-template</developers>
        protected override void LoadValues(DataRow row)
        {
            // The warping stiffness is added only after the six stiffness values inherited from
            // the node condition are loaded by the base call.
            base.LoadValues(row);

            // The column holds a nullable decimal, so an empty value is passed on as null to the
            // measure conversion.
            WarpingStiffness = (IfcWarpingMomentMeasure)row.Field<decimal?>("WarpingStiffness");

        }
        #endregion Methods
    }
}
