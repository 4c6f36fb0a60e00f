/*
 * Models the link between a building element and the opening that cuts it. Both ends are kept as
 * Unknown id wrappers and resolved through ObjectStore on each read. Setters register the new
 * value with ObjectStore and cache the id it returns. LoadValues fills the same wrappers from a
 * data row after the base class loads.
 */
namespace Ifc.Base.IfcClasses {
    using Ifc.Base;
    using System.Data;
    
    public class IfcRelVoidsElement : IfcRelConnects  {
        private Unknown refRelatingBuildingElement;
        private Unknown refRelatedOpeningElement;
        public IfcElement RelatingBuildingElement {
            get{
                if (refRelatingBuildingElement == null) {
                    return null;
                }
                return ObjectStore.Get<IfcElement>(refRelatingBuildingElement);
            }
            set {
                long vptr = ObjectStore.SetInstanceAttribute<IfcElement>(this, "RelatingBuildingElement", value);
                 // Any set, even to null, leaves a non-null wrapper, so later reads go to
                 // ObjectStore instead of returning null early.
                 refRelatingBuildingElement = new Unknown((int)vptr);
            }
        }
       
        public IfcFeatureElementSubtraction RelatedOpeningElement {
            get{
                if (refRelatedOpeningElement == null) {
                    return null;
                }
                return ObjectStore.Get<IfcFeatureElementSubtraction>(refRelatedOpeningElement);
            }
            set {
                long vptr = ObjectStore.SetInstanceAttribute<IfcFeatureElementSubtraction>(this, "RelatedOpeningElement", value);
                 refRelatedOpeningElement = new Unknown((int)vptr);
            }
        }
        protected override void LoadValues(System.Data.DataRow row) {
            base.LoadValues(row);
            long? val_RelatingBuildingElement;
            // Null columns keep the current wrapper; non-null ids are cast to int.
            if((val_RelatingBuildingElement=row.Field<long?>("RelatingBuildingElement"))!=null ) {
                refRelatingBuildingElement = new Unknown((int)val_RelatingBuildingElement.Value);
            }
            long? val_RelatedOpeningElement;
            if((val_RelatedOpeningElement=row.Field<long?>("RelatedOpeningElement"))!=null ) {
                refRelatedOpeningElement = new Unknown((int)val_RelatedOpeningElement.Value);
            }
        }
    }
}
