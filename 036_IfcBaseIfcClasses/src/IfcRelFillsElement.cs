/*
 * Links an opening element to the element that fills it, using two storage styles. The opening is
 * held as the object itself and fetched eagerly during loading. The filling element is held as an
 * Unknown id handle and looked up on each read. Both setters register the value with ObjectStore
 * before they update their field.
 */
using System.Data;
using System.Xml.Serialization;


namespace Ifc.Base.IfcClasses
{
    public class IfcRelFillsElement : IfcRelConnects
    {

        /// <summary>
        /// Holds the opening object, not an id wrapper, so LoadValues must resolve it at load time.
        /// </summary>
        private IfcOpeningElement refRelatingOpeningElement;

        /// <summary>
        /// An id wrapper for the filling element. It is null until set or loaded.
        /// </summary>
        private Unknown refRelatedBuildingElement;

        #region Inverse Attributes

        #endregion

        #region Explicit Attributes

        public IfcOpeningElement RelatingOpeningElement
        {
            get
            {
                // Returns null when no opening has been set or loaded. Otherwise the held object
                // is passed to ObjectStore.Get.
                if(refRelatingOpeningElement == null)
                    return null;

                return ObjectStore.Get<IfcOpeningElement>(refRelatingOpeningElement);
            }
            set
            {
                // The returned id is ignored here, because the field stores the value directly.
                ObjectStore.SetInstanceAttribute<IfcOpeningElement>(this, "RelatingOpeningElement", value);
                refRelatingOpeningElement = value;
            }
        }

        public IfcElement RelatedBuildingElement
        {
            get
            {
                if(refRelatedBuildingElement == null)
                    return null;

                return ObjectStore.Get<IfcElement>(refRelatedBuildingElement);
            }
            set
            {
                // SetInstanceAttribute's id is narrowed to int before it is wrapped as the new
                // handle.
                long id = ObjectStore.SetInstanceAttribute<IfcElement>(this, "RelatedBuildingElement", value);
                refRelatedBuildingElement = new Unknown((int)id);
            }
        }

        #endregion

        protected override void LoadValues( DataRow row )
        {
            // Inherited columns load first. Each column below is then handled independently.
            base.LoadValues( row );
            long? instanceId;

            instanceId = row.Field<long?>("RelatingOpeningElement");
            if(instanceId.HasValue)
                refRelatingOpeningElement = ObjectStore.Get<IfcOpeningElement>((int)instanceId.Value);

            instanceId = row.Field<long?>("RelatedBuildingElement");
            if(instanceId.HasValue)
                refRelatedBuildingElement = new Unknown((int)instanceId.Value);

        }

    }

}
