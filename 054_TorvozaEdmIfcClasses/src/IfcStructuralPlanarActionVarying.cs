/*
 * Adds two links to the planar action load: a shape aspect for the varying load's location and an
 * aggregate of subsequent loads, each stored in its column as an integer key.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcStructuralPlanarActionVarying : IfcStructuralPlanarAction
    {
        private IfcShapeAspect refVaryingAppliedLoadLocation = null;
        /// <summary>
        /// The getter passes the object cached at load back to ObjectStore.Get on each read; a null
        /// field means no key was stored, so null is returned.
        /// </summary>
        public IfcShapeAspect VaryingAppliedLoadLocation { get { return refVaryingAppliedLoadLocation == null ? null : ObjectStore.Get<IfcShapeAspect>(refVaryingAppliedLoadLocation); } }
        private EdmAggregate<IfcStructuralLoad> aggSubsequentAppliedLoads = null;
        public EdmAggregate<IfcStructuralLoad> SubsequentAppliedLoads { get { return aggSubsequentAppliedLoads == null ? null : ObjectStore.Get<EdmAggregate<IfcStructuralLoad>>(aggSubsequentAppliedLoads); } }

        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            int? refVaryingAppliedLoadLocationKey = row.Field<int?>("VaryingAppliedLoadLocation");
            // Field<int?> maps DBNull to null, so an absent link skips the lookup and leaves the
            // field null.
            if (refVaryingAppliedLoadLocationKey.HasValue)
            {
                refVaryingAppliedLoadLocation = ObjectStore.Get<IfcShapeAspect>(refVaryingAppliedLoadLocationKey.Value, false);
            }
            int? aggSubsequentAppliedLoadsKey = row.Field<int?>("SubsequentAppliedLoads");
            if (aggSubsequentAppliedLoadsKey.HasValue)
            {
                aggSubsequentAppliedLoads = ObjectStore.Get<EdmAggregate<IfcStructuralLoad>>(aggSubsequentAppliedLoadsKey.Value, false);
            }
        }
    }
}
