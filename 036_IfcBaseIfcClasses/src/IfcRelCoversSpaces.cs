/*
 * Links a space to its coverings. Both the space and the covering collection are held as object
 * references, not as id handles. So LoadValues fetches each one from ObjectStore by id when the
 * row is read, and the setters keep the value passed in after registering it with ObjectStore.
 */
using System.Data;
using System.Xml.Serialization;


namespace Ifc.Base.IfcClasses
{
    public class IfcRelCoversSpaces : IfcRelConnects
    {

        /// <summary>
        /// Holds the IfcSpace object itself. It is filled either by the setter or by an eager
        /// lookup in LoadValues.
        /// </summary>
        private IfcSpace refRelatedSpace;

        private Aggregate<IfcCovering> aggRelatedCoverings;

        #region Inverse Attributes

        #endregion

        #region Explicit Attributes

        public IfcSpace RelatedSpace
        {
            get
            {
                if(refRelatedSpace == null)
                    return null;

                // Even though the object is held, reads still return the result of passing it
                // through ObjectStore.Get<IfcSpace>.
                return ObjectStore.Get<IfcSpace>(refRelatedSpace);
            }
            set
            {
                // The id returned by SetInstanceAttribute is discarded, because the field stores
                // the value itself.
                ObjectStore.SetInstanceAttribute<IfcSpace>(this, "RelatedSpace", value);
                refRelatedSpace = value;
            }
        }

        public Aggregate<IfcCovering> RelatedCoverings
        {
            get
            {
                // Returns null when no covering collection has been set or loaded.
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
            // The base loader runs first. Each column below is then skipped when it is null.
            base.LoadValues( row );
            long? instanceId;

            instanceId = row.Field<long?>("RelatedSpace");
            if(instanceId.HasValue)
                refRelatedSpace = ObjectStore.Get<IfcSpace>((int)instanceId.Value);

            instanceId = row.Field<long?>("RelatedCoverings");
            if(instanceId.HasValue)
                aggRelatedCoverings = ObjectStore.Get<Aggregate<IfcCovering>>((int)instanceId.Value);

        }

    }

}
