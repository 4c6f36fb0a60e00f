/*
 * Distribution control element that reads a ControlElementId string and an optional aggregate of
 * flow-control relationships after the base element values.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcDistributionControlElement : IfcDistributionElement
    {
        private EdmAggregate<IfcRelFlowControlElements> invAggAssignedToFlowElement;

        public IfcIdentifier ControlElementId { get; private set; }
        public EdmAggregate<IfcRelFlowControlElements> AssignedToFlowElement { get { return invAggAssignedToFlowElement == null ? null : ObjectStore.Get<EdmAggregate<IfcRelFlowControlElements>>(invAggAssignedToFlowElement); } }


        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            // The string converts implicitly to IfcIdentifier, and a DBNull cell hands null to
            // that conversion.
            ControlElementId = row.Field<string>("ControlElementId");
            var aggAssignedToFlowElement_Id = row.Field<int?>("AssignedToFlowElement");

            // Without an id the field stays null and AssignedToFlowElement returns null.
            if (aggAssignedToFlowElement_Id.HasValue)
                invAggAssignedToFlowElement = ObjectStore.Get<EdmAggregate<IfcRelFlowControlElements>>(aggAssignedToFlowElement_Id.Value, false);
        }

    }
}
