/*
 * Adds a label and a collection of realizing elements to an element connection relationship. The
 * label lives in the Attributes dictionary. The collection is held as the Aggregate object itself
 * and is fetched from ObjectStore by id when a row is loaded.
 */
using System.Data;
using System.Xml.Serialization;


namespace Ifc.Base.IfcClasses
{
    public class IfcRelConnectsWithRealizingElements : IfcRelConnectsElements
    {

        private Aggregate<IfcElement> aggRealizingElements;

        #region Inverse Attributes

        #endregion

        #region Explicit Attributes

        public IfcLabel ConnectionType
        {
            get
            {
                // The stored value must be a string or null, or the cast throws. It is converted
                // to IfcLabel on every read.
                return (IfcLabel)((string)Attributes["ConnectionType"]);
            }
            set
            {
                SetAttribute("ConnectionType", (string)value);
            }
        }

        public Aggregate<IfcElement> RealizingElements
        {
            get
            {
                // Returns default for the aggregate type, a null reference, when nothing has been
                // set or loaded.
                if(aggRealizingElements == null)
                    return default(Aggregate<IfcElement>);

                return ObjectStore.Get<Aggregate<IfcElement>>(aggRealizingElements);
            }
            set
            {
                // The store is updated before the field, so if SetAggregateAttribute throws, the
                // previous collection stays in the field.
                ObjectStore.SetAggregateAttribute<IfcElement>(this, "RealizingElements", value);
                aggRealizingElements = value;
            }
        }

        #endregion

        protected override void LoadValues( DataRow row )
        {
            base.LoadValues( row );
            long? instanceId;

            instanceId = row.Field<long?>("RealizingElements");
            if(instanceId.HasValue)
                aggRealizingElements = ObjectStore.Get<Aggregate<IfcElement>>((int)instanceId.Value);

        }

    }

}
