/*
 * Represents one representation record: two label strings in Attributes, a context reference, an
 * Items aggregate, and three aggregates that point back from other records. References and
 * aggregates are cached as fields and resolved through ObjectStore on read. A null field makes a
 * getter return null without touching the store. Only ContextOfItems and Items have setters; the
 * three back-pointing aggregates are filled solely by LoadValues.
 */
namespace Ifc.Base.IfcClasses {
    using Ifc.Base;
    using System.Data;
    
    public class IfcRepresentation : Ifc.Base.Instance, IfcLayeredItem, ISelectClass {
        /// <summary>
        /// Id wrapper for the context, assigned by the ContextOfItems setter or by LoadValues.
        /// </summary>
        private Unknown refContextOfItems;
        private Aggregate<IfcRepresentationItem> aggItems;
        /// <summary>
        /// This and the next two aggregates have no setter and change only when LoadValues finds a
        /// non-null column.
        /// </summary>
        private Aggregate<IfcRepresentationMap> invAggRepresentationMap;
        private Aggregate<IfcPresentationLayerAssignment> invAggLayerAssignments;
        private Aggregate<IfcProductRepresentation> invAggOfProductRepresentation;
        public IfcLabel RepresentationIdentifier {
            get{
                // A stored value that is neither a string nor null makes this cast throw.
                return (IfcLabel)(string)Attributes["RepresentationIdentifier"];
            }
            set{
                SetAttribute("RepresentationIdentifier", (string)value);
            }
        }
        public IfcLabel RepresentationType {
            get{
                return (IfcLabel)(string)Attributes["RepresentationType"];
            }
            set{
                SetAttribute("RepresentationType", (string)value);
            }
        }
        public IfcRepresentationContext ContextOfItems {
            get{
                if (refContextOfItems == null) {
                    return null;
                }
                return ObjectStore.Get<IfcRepresentationContext>(refContextOfItems);
            }
            set {
                long vptr = ObjectStore.SetInstanceAttribute<IfcRepresentationContext>(this, "ContextOfItems", value);
                 // The id returned by the store is kept in an int-sized wrapper, even when value
                 // is null.
                 refContextOfItems = new Unknown((int)vptr);
            }
        }
        public Aggregate<IfcRepresentationItem> Items {
            get{
                if (aggItems == null) {
                    return null;
                }
                // Reads pass the cached aggregate, cast to IInstance, to ObjectStore.Get instead
                // of returning the field directly.
                return ObjectStore.Get<Aggregate<IfcRepresentationItem>>((IInstance)aggItems);
            }
            set {
                // Setting null stores null in the field, so the getter then returns null without
                // calling the store.
                ObjectStore.SetAggregateAttribute<IfcRepresentationItem>(this, "Items", value);
                aggItems = value;
            }
        }
        public Aggregate<IfcRepresentationMap> RepresentationMap {
            get{
                if (invAggRepresentationMap == null) {
                    return null;
                }
                return ObjectStore.Get<Aggregate<IfcRepresentationMap>>((IInstance)invAggRepresentationMap);
            }
        }
        public Aggregate<IfcPresentationLayerAssignment> LayerAssignments {
            get{
                if (invAggLayerAssignments == null) {
                    return null;
                }
                return ObjectStore.Get<Aggregate<IfcPresentationLayerAssignment>>((IInstance)invAggLayerAssignments);
            }
        }
        public Aggregate<IfcProductRepresentation> OfProductRepresentation {
            get{
                if (invAggOfProductRepresentation == null) {
                    return null;
                }
                return ObjectStore.Get<Aggregate<IfcProductRepresentation>>((IInstance)invAggOfProductRepresentation);
            }
        }
        /// <summary>
        /// Each reference column is read as long?; a null column leaves the matching field
        /// unchanged.
        /// </summary>
        protected override void LoadValues(System.Data.DataRow row) {
            long? val_ContextOfItems;
            if((val_ContextOfItems=row.Field<long?>("ContextOfItems"))!=null ) {
                refContextOfItems = new Unknown((int)val_ContextOfItems.Value);
            }
            long? val_Items;
            if((val_Items=row.Field<long?>("Items"))!=null ) {
                // Ids go through an int cast before the store lookup, so only values within 32-bit
                // range keep their number.
                aggItems = ObjectStore.Get<Aggregate<IfcRepresentationItem>>((long)(int)val_Items.Value);
            }
            long? val_RepresentationMap;
            if((val_RepresentationMap=row.Field<long?>("RepresentationMap"))!=null ) {
                invAggRepresentationMap = ObjectStore.Get<Aggregate<IfcRepresentationMap>>((long)(int)val_RepresentationMap.Value);
            }
            long? val_LayerAssignments;
            if((val_LayerAssignments=row.Field<long?>("LayerAssignments"))!=null ) {
                invAggLayerAssignments = ObjectStore.Get<Aggregate<IfcPresentationLayerAssignment>>((long)(int)val_LayerAssignments.Value);
            }
            long? val_OfProductRepresentation;
            if((val_OfProductRepresentation=row.Field<long?>("OfProductRepresentation"))!=null ) {
                invAggOfProductRepresentation = ObjectStore.Get<Aggregate<IfcProductRepresentation>>((long)(int)val_OfProductRepresentation.Value);
            }
        }
    }
}
