/*
 * Extends a surface member with varying thickness: an aggregate of subsequent thickness values and
 * a shape aspect marking where the thickness varies. Both are stored in their columns as integer
 * keys and fetched from ObjectStore during loading. They are passed back to ObjectStore on every
 * property read, and a missing key leaves the property null.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcStructuralSurfaceMemberVarying : IfcStructuralSurfaceMember
    {
        private EdmAggregate<IfcPositiveLengthMeasure> aggSubsequentThickness = null;
        public EdmAggregate<IfcPositiveLengthMeasure> SubsequentThickness { get { return aggSubsequentThickness == null ? null : ObjectStore.Get<EdmAggregate<IfcPositiveLengthMeasure>>(aggSubsequentThickness); } }
        private IfcShapeAspect refVaryingThicknessLocation = null;
        public IfcShapeAspect VaryingThicknessLocation { get { return refVaryingThicknessLocation == null ? null : ObjectStore.Get<IfcShapeAspect>(refVaryingThicknessLocation); } }

        protected override void LoadValues(DataRow row)
        {
            // Base loading runs first, so PredefinedType and Thickness are set before the varying
            // parts.
            base.LoadValues(row);
            int? aggSubsequentThicknessKey = row.Field<int?>("SubsequentThickness");
            if (aggSubsequentThicknessKey.HasValue)
            {
                aggSubsequentThickness = ObjectStore.Get<EdmAggregate<IfcPositiveLengthMeasure>>(aggSubsequentThicknessKey.Value, false);
            }
            int? refVaryingThicknessLocationKey = row.Field<int?>("VaryingThicknessLocation");
            if (refVaryingThicknessLocationKey.HasValue)
            {
                refVaryingThicknessLocation = ObjectStore.Get<IfcShapeAspect>(refVaryingThicknessLocationKey.Value, false);
            }
        }
    }
}
