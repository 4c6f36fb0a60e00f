/*
 * Abstract base for relationships that have one relating object and a collection of related object
 * definitions. Subclasses inherit both properties and the loading of their two columns. The
 * relating object is kept as an Unknown id handle and looked up on each read. The related
 * collection is held directly and fetched from ObjectStore when a row is loaded.
 */
using System.Data;
using System.Xml.Serialization;


namespace Ifc.Base.IfcClasses
{
    public abstract class IfcRelDecomposes : IfcRelationship
    {

        /// <summary>
        /// An id wrapper for the relating object. It is null until set or loaded.
        /// </summary>
        private Unknown refRelatingObject;

        private Aggregate<IfcObjectDefinition> aggRelatedObjects;

        #region Inverse Attributes

        #endregion

        #region Explicit Attributes

        public IfcObjectDefinition RelatingObject
        {
            get
            {
                // Returns null until a handle exists. Once set, the handle is never cleared by
                // this class.
                if(refRelatingObject == null)
                    return null;

                return ObjectStore.Get<IfcObjectDefinition>(refRelatingObject);
            }
            set
            {
                // Writes the reference to the store, then keeps only the returned id, wrapped as
                // an Unknown.
                long id = ObjectStore.SetInstanceAttribute<IfcObjectDefinition>(this, "RelatingObject", value);
                refRelatingObject = new Unknown((int)id);
            }
        }

        public Aggregate<IfcObjectDefinition> RelatedObjects
        {
            get
            {
                // Without a collection, this returns default, a null reference.
                if(aggRelatedObjects == null)
                    return default(Aggregate<IfcObjectDefinition>);

                return ObjectStore.Get<Aggregate<IfcObjectDefinition>>(aggRelatedObjects);
            }
            set
            {
                ObjectStore.SetAggregateAttribute<IfcObjectDefinition>(this, "RelatedObjects", value);
                aggRelatedObjects = value;
            }
        }

        #endregion

        protected override void LoadValues( DataRow row )
        {
            // Subclasses such as IfcRelNests call through to this override, so these two columns
            // are read for them as well.
            base.LoadValues( row );
            long? instanceId;

            instanceId = row.Field<long?>("RelatingObject");
            if(instanceId.HasValue)
                refRelatingObject = new Unknown((int)instanceId.Value);

            instanceId = row.Field<long?>("RelatedObjects");
            // The collection is loaded eagerly, because the field keeps the aggregate object.
            if(instanceId.HasValue)
                aggRelatedObjects = ObjectStore.Get<Aggregate<IfcObjectDefinition>>((int)instanceId.Value);

        }

    }

}
