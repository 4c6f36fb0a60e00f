/*
 * Abstract port that loads three optional relationship aggregates by id after IfcProduct. One
 * aggregate is for the containing element link and two are for port-to-port connections, each read
 * back through ObjectStore.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public abstract class IfcPort : IfcProduct
    {
        private EdmAggregate<IfcRelConnectsPortToElement> invAggRefContainedIn;
        private EdmAggregate<IfcRelConnectsPorts> invAggConnectedFrom;
        private EdmAggregate<IfcRelConnectsPorts> invAggConnectedTo;

        /// <summary>
        /// ContainedIn reduces its aggregate to a single relationship. It returns null when no id
        /// was loaded or the list is empty, and otherwise returns element 0. Example: an aggregate
        /// holding two entries returns the first and ignores the second.
        /// </summary>
        public IfcRelConnectsPortToElement ContainedIn { get { if (invAggRefContainedIn == null) { return null; } var list = ObjectStore.Get<EdmAggregate<IfcRelConnectsPortToElement>>(invAggRefContainedIn); if (list.Count > 0) { return list[0]; } return null; } }
        public EdmAggregate<IfcRelConnectsPorts> ConnectedFrom { get { return invAggConnectedFrom == null ? null : ObjectStore.Get<EdmAggregate<IfcRelConnectsPorts>>(invAggConnectedFrom); } }
        public EdmAggregate<IfcRelConnectsPorts> ConnectedTo { get { return invAggConnectedTo == null ? null : ObjectStore.Get<EdmAggregate<IfcRelConnectsPorts>>(invAggConnectedTo); } }


        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            var aggRefContainedIn_Id = row.Field<int?>("ContainedIn");

            // The ContainedIn column fills this aggregate field, but unlike the other two, its
            // getter never exposes the whole aggregate.
            if (aggRefContainedIn_Id.HasValue)
                invAggRefContainedIn = ObjectStore.Get<EdmAggregate<IfcRelConnectsPortToElement>>(aggRefContainedIn_Id.Value, false);
            var aggConnectedFrom_Id = row.Field<int?>("ConnectedFrom");

            if (aggConnectedFrom_Id.HasValue)
                invAggConnectedFrom = ObjectStore.Get<EdmAggregate<IfcRelConnectsPorts>>(aggConnectedFrom_Id.Value, false);
            var aggConnectedTo_Id = row.Field<int?>("ConnectedTo");

            if (aggConnectedTo_Id.HasValue)
                invAggConnectedTo = ObjectStore.Get<EdmAggregate<IfcRelConnectsPorts>>(aggConnectedTo_Id.Value, false);
        }

    }
}
