/*
 * Abstract base for property definitions that, after IfcRoot loads, keeps an optional aggregate of
 * association relationships fetched by the id in HasAssociations.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public abstract class IfcPropertyDefinition : IfcRoot
    {
        private EdmAggregate<IfcRelAssociates> invAggHasAssociations;

        public EdmAggregate<IfcRelAssociates> HasAssociations { get { return invAggHasAssociations == null ? null : ObjectStore.Get<EdmAggregate<IfcRelAssociates>>(invAggHasAssociations); } }


        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            var aggHasAssociations_Id = row.Field<int?>("HasAssociations");

            // A DBNull id leaves the field null and HasAssociations returning null.
            if (aggHasAssociations_Id.HasValue)
                invAggHasAssociations = ObjectStore.Get<EdmAggregate<IfcRelAssociates>>(aggHasAssociations_Id.Value, false);
        }

    }
}
