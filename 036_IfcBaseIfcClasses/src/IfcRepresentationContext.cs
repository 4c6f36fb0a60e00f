/*
 * Holds two label strings in Attributes and a read-only aggregate of representations that refer to
 * this context. The aggregate is set only by LoadValues from its row column and is read back
 * through ObjectStore. The getter returns null when the column was null.
 */
namespace Ifc.Base.IfcClasses {
    using Ifc.Base;
    using System.Data;
    
    public class IfcRepresentationContext : Ifc.Base.Instance  {
        private Aggregate<IfcRepresentation> invAggRepresentationsInContext;
        public IfcLabel ContextIdentifier {
            get{
                // Throws if the stored value is neither a string nor null.
                return (IfcLabel)(string)Attributes["ContextIdentifier"];
            }
            set{
                SetAttribute("ContextIdentifier", (string)value);
            }
        }
        public IfcLabel ContextType {
            get{
                return (IfcLabel)(string)Attributes["ContextType"];
            }
            set{
                SetAttribute("ContextType", (string)value);
            }
        }
        public Aggregate<IfcRepresentation> RepresentationsInContext {
            get{
                if (invAggRepresentationsInContext == null) {
                    return null;
                }
                return ObjectStore.Get<Aggregate<IfcRepresentation>>((IInstance)invAggRepresentationsInContext);
            }
        }
        protected override void LoadValues(System.Data.DataRow row) {
            long? val_RepresentationsInContext;
            // A null column leaves the field unset; a non-null value is cast through int first.
            if((val_RepresentationsInContext=row.Field<long?>("RepresentationsInContext"))!=null ) {
                invAggRepresentationsInContext = ObjectStore.Get<Aggregate<IfcRepresentation>>((long)(int)val_RepresentationsInContext.Value);
            }
        }
    }
}
