/*
 * Links one flow element to a collection of distribution control elements. The collection is held
 * as the Aggregate object and loaded eagerly from ObjectStore. The flow element is held as an
 * Unknown id handle and fetched on demand. Both setters update ObjectStore before they change the
 * local field.
 */
using System.Data;
using System.Xml.Serialization;


namespace Ifc.Base.IfcClasses
{
    public class IfcRelFlowControlElements : IfcRelConnects
    {

        /// <summary>
        /// Holds the aggregate itself. It is null until set or loaded.
        /// </summary>
        private Aggregate<IfcDistributionControlElement> aggRelatedControlElements;

        /// <summary>
        /// A wrapped instance id, resolved through ObjectStore each time RelatingFlowElement is
        /// read.
        /// </summary>
        private Unknown refRelatingFlowElement;

        #region Inverse Attributes

        #endregion

        #region Explicit Attributes

        public Aggregate<IfcDistributionControlElement> RelatedControlElements
        {
            get
            {
                // Returns default, a null reference, when no collection exists.
                if(aggRelatedControlElements == null)
                    return default(Aggregate<IfcDistributionControlElement>);

                return ObjectStore.Get<Aggregate<IfcDistributionControlElement>>(aggRelatedControlElements);
            }
            set
            {
                // The store is written first, so if the call throws, the previous collection
                // remains in the field.
                ObjectStore.SetAggregateAttribute<IfcDistributionControlElement>(this, "RelatedControlElements", value);
                aggRelatedControlElements = value;
            }
        }

        public IfcDistributionFlowElement RelatingFlowElement
        {
            get
            {
                // The check is null only before the first set or load. After that, every read goes
                // to ObjectStore.
                if(refRelatingFlowElement == null)
                    return null;

                return ObjectStore.Get<IfcDistributionFlowElement>(refRelatingFlowElement);
            }
            set
            {
                long id = ObjectStore.SetInstanceAttribute<IfcDistributionFlowElement>(this, "RelatingFlowElement", value);
                // Each set replaces the handle with a new Unknown built from the id the store
                // returns.
                refRelatingFlowElement = new Unknown((int)id);
            }
        }

        #endregion

        protected override void LoadValues( DataRow row )
        {
            // Base columns load before these two. A null column leaves its field unchanged.
            base.LoadValues( row );
            long? instanceId;

            instanceId = row.Field<long?>("RelatedControlElements");
            if(instanceId.HasValue)
                aggRelatedControlElements = ObjectStore.Get<Aggregate<IfcDistributionControlElement>>((int)instanceId.Value);

            instanceId = row.Field<long?>("RelatingFlowElement");
            if(instanceId.HasValue)
                refRelatingFlowElement = new Unknown((int)instanceId.Value);

        }

    }

}
