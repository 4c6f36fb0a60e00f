/*
 * Flow element that runs the IfcDistributionElement load first. It then keeps an optional
 * aggregate of control-element relationships, fetched by the id in the HasControlElements column.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcDistributionFlowElement : IfcDistributionElement
    {
        private EdmAggregate<IfcRelFlowControlElements> invAggHasControlElements;

        /// <summary>
        /// Each read passes the stored aggregate through ObjectStore.Get again instead of returning
        /// the field.
        /// </summary>
        public EdmAggregate<IfcRelFlowControlElements> HasControlElements { get { return invAggHasControlElements == null ? null : ObjectStore.Get<EdmAggregate<IfcRelFlowControlElements>>(invAggHasControlElements); } }


        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            var aggHasControlElements_Id = row.Field<int?>("HasControlElements");

            if (aggHasControlElements_Id.HasValue)
                invAggHasControlElements = ObjectStore.Get<EdmAggregate<IfcRelFlowControlElements>>(aggHasControlElements_Id.Value, false);
        }

    }
}
