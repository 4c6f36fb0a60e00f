/*
 * Links one element to the coverings attached to it. The element is kept as an Unknown id handle
 * and resolved through ObjectStore on each read. The covering collection is kept as the Aggregate
 * object itself. Setters write to ObjectStore before they update their field, and LoadValues reads
 * both columns after the base loader.
 */
using System.Data;
using System.Xml.Serialization;


namespace Ifc.Base.IfcClasses
{
    public class IfcRelCoversBldgElements : IfcRelConnects
    {

        /// <summary>
        /// Holds a wrapped instance id rather than the element, so it never keeps the element
        /// itself alive in this object.
        /// </summary>
        private Unknown refRelatingBuildingElement;

        private Aggregate<IfcCovering> aggRelatedCoverings;

        #region Inverse Attributes

        #endregion

        #region Explicit Attributes

        public IfcElement RelatingBuildingElement
        {
            get
            {
                // Null only before the first set or load, because the setter always stores a
                // non-null Unknown.
                if(refRelatingBuildingElement == null)
                    return null;

                return ObjectStore.Get<IfcElement>(refRelatingBuildingElement);
            }
            set
            {
                // The id returned by the store is narrowed to int before it is wrapped.
                long id = ObjectStore.SetInstanceAttribute<IfcElement>(this, "RelatingBuildingElement", value);
                refRelatingBuildingElement = new Unknown((int)id);
            }
        }

        public Aggregate<IfcCovering> RelatedCoverings
        {
            get
            {
                // With no collection set or loaded, this returns default, which is null for this
                // reference type.
                if(aggRelatedCoverings == null)
                    return default(Aggregate<IfcCovering>);

                return ObjectStore.Get<Aggregate<IfcCovering>>(aggRelatedCoverings);
            }
            set
            {
                ObjectStore.SetAggregateAttribute<IfcCovering>(this, "RelatedCoverings", value);
                aggRelatedCoverings = value;
            }
        }

        #endregion

        protected override void LoadValues( DataRow row )
        {
            base.LoadValues( row );
            long? instanceId;

            instanceId = row.Field<long?>("RelatingBuildingElement");
            // Only the id is wrapped here. The element is not looked up until the getter runs.
            if(instanceId.HasValue)
                refRelatingBuildingElement = new Unknown((int)instanceId.Value);

            instanceId = row.Field<long?>("RelatedCoverings");
            // The aggregate is fetched immediately, because the field holds the collection object.
            if(instanceId.HasValue)
                aggRelatedCoverings = ObjectStore.Get<Aggregate<IfcCovering>>((int)instanceId.Value);

        }

    }

}
