/*
 * Links a spatial structure element to products that are referenced by it. The fields mirror those
 * of the containment relationship. The product collection is held as the Aggregate object and
 * fetched when a row is loaded. The structure is held as an Unknown id handle and resolved on each
 * read.
 */
using System.Data;
using System.Xml.Serialization;


namespace Ifc.Base.IfcClasses
{
    public class IfcRelReferencedInSpatialStructure : IfcRelConnects
    {

        /// <summary>
        /// Holds the aggregate itself. The getter returns null while this is null.
        /// </summary>
        private Aggregate<IfcProduct> aggRelatedElements;

        /// <summary>
        /// A wrapped id for the structure. It is null until set or loaded.
        /// </summary>
        private Unknown refRelatingStructure;

        #region Inverse Attributes

        #endregion

        #region Explicit Attributes

        public Aggregate<IfcProduct> RelatedElements
        {
            get
            {
                // Returns default, a null reference, when nothing has been set or loaded.
                if(aggRelatedElements == null)
                    return default(Aggregate<IfcProduct>);

                return ObjectStore.Get<Aggregate<IfcProduct>>(aggRelatedElements);
            }
            set
            {
                // The store is written first, so if it throws, the previous collection stays.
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
                // Each set stores a new Unknown from the returned id, even when the same structure
                // is assigned again.
                long id = ObjectStore.SetInstanceAttribute<IfcSpatialStructureElement>(this, "RelatingStructure", value);
                refRelatingStructure = new Unknown((int)id);
            }
        }

        #endregion

        protected override void LoadValues( DataRow row )
        {
            // The base loader runs first, and then each of the two columns is handled
            // independently.
            base.LoadValues( row );
            long? instanceId;

            instanceId = row.Field<long?>("RelatedElements");
            // The aggregate is fetched now, because the field keeps the object.
            if(instanceId.HasValue)
                aggRelatedElements = ObjectStore.Get<Aggregate<IfcProduct>>((int)instanceId.Value);

            instanceId = row.Field<long?>("RelatingStructure");
            if(instanceId.HasValue)
                refRelatingStructure = new Unknown((int)instanceId.Value);

        }

    }

}
