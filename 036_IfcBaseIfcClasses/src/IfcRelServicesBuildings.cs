/*
 * Links a system to the spatial structure elements it serves. The system is held as an Unknown id
 * handle and resolved through ObjectStore on each read. The served buildings are held as the
 * Aggregate object and fetched eagerly when a row is loaded. Setters update ObjectStore before
 * they change their field.
 */
using System.Data;
using System.Xml.Serialization;


namespace Ifc.Base.IfcClasses
{
    public class IfcRelServicesBuildings : IfcRelConnects
    {

        /// <summary>
        /// A wrapped id for the system. It is null until set or loaded.
        /// </summary>
        private Unknown refRelatingSystem;

        /// <summary>
        /// Holds the aggregate object itself, not an id.
        /// </summary>
        private Aggregate<IfcSpatialStructureElement> aggRelatedBuildings;

        #region Inverse Attributes

        #endregion

        #region Explicit Attributes

        public IfcSystem RelatingSystem
        {
            get
            {
                // Null only before the first set or load, because every set stores a new Unknown.
                if(refRelatingSystem == null)
                    return null;

                return ObjectStore.Get<IfcSystem>(refRelatingSystem);
            }
            set
            {
                // The store's id is narrowed to int before it is wrapped.
                long id = ObjectStore.SetInstanceAttribute<IfcSystem>(this, "RelatingSystem", value);
                refRelatingSystem = new Unknown((int)id);
            }
        }

        public Aggregate<IfcSpatialStructureElement> RelatedBuildings
        {
            get
            {
                // Returns default, a null reference, when no collection has been set or loaded.
                if(aggRelatedBuildings == null)
                    return default(Aggregate<IfcSpatialStructureElement>);

                return ObjectStore.Get<Aggregate<IfcSpatialStructureElement>>(aggRelatedBuildings);
            }
            set
            {
                // The store is written first, so if it throws, the field keeps its previous
                // collection.
                ObjectStore.SetAggregateAttribute<IfcSpatialStructureElement>(this, "RelatedBuildings", value);
                aggRelatedBuildings = value;
            }
        }

        #endregion

        protected override void LoadValues( DataRow row )
        {
            // The base loader runs first. A null column below leaves its field untouched.
            base.LoadValues( row );
            long? instanceId;

            instanceId = row.Field<long?>("RelatingSystem");
            if(instanceId.HasValue)
                refRelatingSystem = new Unknown((int)instanceId.Value);

            instanceId = row.Field<long?>("RelatedBuildings");
            // The aggregate is fetched at load time, because this field keeps the object rather
            // than a handle.
            if(instanceId.HasValue)
                aggRelatedBuildings = ObjectStore.Get<Aggregate<IfcSpatialStructureElement>>((int)instanceId.Value);

        }

    }

}
