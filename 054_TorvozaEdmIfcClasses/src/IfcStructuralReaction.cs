/*
 * Abstract base for structural reactions that adds the Causes link, an aggregate of structural
 * actions fetched from ObjectStore by key on load and again on each read.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public abstract class IfcStructuralReaction : IfcStructuralActivity
    {
        private EdmAggregate<IfcStructuralAction> invAggCauses = null;
        public EdmAggregate<IfcStructuralAction> Causes { get { return invAggCauses == null ? null : ObjectStore.Get<EdmAggregate<IfcStructuralAction>>(invAggCauses); } }

        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            int? invAggCausesKey = row.Field<int?>("Causes");
            // A DBNull key leaves Causes null rather than empty.
            if (invAggCausesKey.HasValue)
            {
                invAggCauses = ObjectStore.Get<EdmAggregate<IfcStructuralAction>>(invAggCausesKey.Value, false);
            }
        }
    }
}
