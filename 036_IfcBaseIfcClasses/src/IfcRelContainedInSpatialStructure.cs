/*
 * Links a spatial structure element to the products it contains. The product collection is held as
 * an Aggregate object, while the containing structure is held as an Unknown id handle. The two are
 * therefore loaded differently: LoadValues fetches the aggregate from ObjectStore at once but only
 * wraps the structure's id, and the getter looks the structure up on each read.
 */
using System.Data;
using System.Xml.Serialization;


namespace Ifc.Base.IfcClasses
{
    public class IfcRelContainedInSpatialStructure : IfcRelConnects
    {

        /// <summary>
        /// Null until set or loaded, in which case the getter returns null.
        /// </summary>
        private Aggregate<IfcProduct> aggRelatedElements;

        /// <summary>
        /// Holds an id wrapper, so each read of RelatingStructure asks ObjectStore for the element.
        /// </summary>
        private Unknown refRelatingStructure;

        #region Inverse Attributes

        #endregion

        #region Explicit Attributes

        public Aggregate<IfcProduct> RelatedElements
        {
            get
            {
                if(aggRelatedElements == null)
                    return default(Aggregate<IfcProduct>);

                return ObjectStore.Get<Aggregate<IfcProduct>>(aggRelatedElements);
            }
            set
            {
                // The store is written first, and then the field takes the same aggregate instance
                // that was passed in.
                ObjectStore.SetAggregateAttribute<IfcProduct>(this, "RelatedElements", value);
                aggRelatedElements = value;
            }
        }

        public IfcSpatialStructureElement RelatingStructure
        {
            get
            {
                if(refRelatingStructure == null)
                    return null;

                return ObjectStore.Get<IfcSpatialStructureElement>(refRelatingStructure);
            }
            set
            {
                // Every set replaces the handle with a new Unknown, even when the same structure
                // is assigned again.
                long id = ObjectStore.SetInstanceAttribute<IfcSpatialStructureElement>(this, "RelatingStructure", value);
                refRelatingStructure = new Unknown((int)id);
            }
        }

        #endregion

        protected override void LoadValues( DataRow row )
        {
            // The two columns below are independent. A null in one does not stop the other from
            // loading.
            base.LoadValues( row );
            long? instanceId;

            instanceId = row.Field<long?>("RelatedElements");
            if(instanceId.HasValue)
                aggRelatedElements = ObjectStore.Get<Aggregate<IfcProduct>>((int)instanceId.Value);

            instanceId = row.Field<long?>("RelatingStructure");
            if(instanceId.HasValue)
                refRelatingStructure = new Unknown((int)instanceId.Value);

        }

    }

}
