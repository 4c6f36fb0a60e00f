/*
 * Links an element to an added feature element that projects from it. Both references are kept as
 * Unknown id handles. Each handle is set from the id that ObjectStore returns and resolved through
 * ObjectStore.Get on each read. LoadValues only wraps the ids and does no lookups.
 */
using System.Data;
using System.Xml.Serialization;


namespace Ifc.Base.IfcClasses
{
    public class IfcRelProjectsElement : IfcRelConnects
    {

        /// <summary>
        /// A wrapped id. It is null until set or loaded.
        /// </summary>
        private Unknown refRelatingElement;

        /// <summary>
        /// Also a wrapped id, so nothing is resolved until RelatedFeatureElement is read.
        /// </summary>
        private Unknown refRelatedFeatureElement;

        #region Inverse Attributes

        #endregion

        #region Explicit Attributes

        public IfcElement RelatingElement
        {
            get
            {
                // Null only before the first set or load, because the setter always stores a new
                // Unknown.
                if(refRelatingElement == null)
                    return null;

                return ObjectStore.Get<IfcElement>(refRelatingElement);
            }
            set
            {
                // The id from the store is narrowed to int before it is wrapped.
                long id = ObjectStore.SetInstanceAttribute<IfcElement>(this, "RelatingElement", value);
                refRelatingElement = new Unknown((int)id);
            }
        }

        public IfcFeatureElementAddition RelatedFeatureElement
        {
            get
            {
                if(refRelatedFeatureElement == null)
                    return null;

                // The lookup is typed as IfcFeatureElementAddition, the same type the setter
                // registers.
                return ObjectStore.Get<IfcFeatureElementAddition>(refRelatedFeatureElement);
            }
            set
            {
                long id = ObjectStore.SetInstanceAttribute<IfcFeatureElementAddition>(this, "RelatedFeatureElement", value);
                refRelatedFeatureElement = new Unknown((int)id);
            }
        }

        #endregion

        protected override void LoadValues( DataRow row )
        {
            // Inherited columns are read first. A null column here leaves its handle unchanged.
            base.LoadValues( row );
            long? instanceId;

            instanceId = row.Field<long?>("RelatingElement");
            if(instanceId.HasValue)
                refRelatingElement = new Unknown((int)instanceId.Value);

            instanceId = row.Field<long?>("RelatedFeatureElement");
            if(instanceId.HasValue)
                refRelatedFeatureElement = new Unknown((int)instanceId.Value);

        }

    }

}
