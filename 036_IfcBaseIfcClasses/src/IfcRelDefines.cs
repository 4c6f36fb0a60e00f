/*
 * Abstract base for relationships that apply a definition to a collection of objects. It holds
 * only that collection and loads it from its id column. Subclasses add the relating side and chain
 * their own LoadValues after this one.
 */
using System.Data;
using System.Xml.Serialization;


namespace Ifc.Base.IfcClasses
{
    public abstract class IfcRelDefines : IfcRelationship
    {

        /// <summary>
        /// Holds the aggregate object, not an id. It is null until set or loaded.
        /// </summary>
        private Aggregate<IfcObject> aggRelatedObjects;

        #region Inverse Attributes

        #endregion

        #region Explicit Attributes

        public Aggregate<IfcObject> RelatedObjects
        {
            get
            {
                // Returns default, a null reference, when no collection is present.
                if(aggRelatedObjects == null)
                    return default(Aggregate<IfcObject>);

                return ObjectStore.Get<Aggregate<IfcObject>>(aggRelatedObjects);
            }
            set
            {
                // The store is updated before the field is replaced.
                ObjectStore.SetAggregateAttribute<IfcObject>(this, "RelatedObjects", value);
                aggRelatedObjects = value;
            }
        }

        #endregion

        protected override void LoadValues( DataRow row )
        {
            // Inherited columns are read before RelatedObjects.
            base.LoadValues( row );
            long? instanceId;

            instanceId = row.Field<long?>("RelatedObjects");
            if(instanceId.HasValue)
                aggRelatedObjects = ObjectStore.Get<Aggregate<IfcObject>>((int)instanceId.Value);

        }

    }

}
