/*
 * Ties a mapped representation to an untyped mapping origin and exposes the mapped items that use
 * it. The origin is stored as a raw object in Attributes with no conversion. The representation is
 * an id wrapper set by its setter or by LoadValues. MapUsage is a read-only aggregate loaded from
 * the row. Reads of either reference go through ObjectStore and return null only while the field
 * is unset.
 */
namespace Ifc.Base.IfcClasses {
    using Ifc.Base;
    using System.Data;
    using System;
    
    public class IfcRepresentationMap : Ifc.Base.Instance  {
        private Unknown refMappedRepresentation;
        private Aggregate<IfcMappedItem> invAggMapUsage;
        public Object MappingOrigin {
            get{
                // Returned as stored, with no conversion or type check, so callers must inspect
                // its runtime type.
                return Attributes["MappingOrigin"];
            }
            set{
                SetAttribute("MappingOrigin", value);
            }
        }
        public IfcRepresentation MappedRepresentation {
            get{
                if (refMappedRepresentation == null) {
                    return null;
                }
                return ObjectStore.Get<IfcRepresentation>(refMappedRepresentation);
            }
            set {
                long vptr = ObjectStore.SetInstanceAttribute<IfcRepresentation>(this, "MappedRepresentation", value);
                 refMappedRepresentation = new Unknown((int)vptr);
            }
        }
        public Aggregate<IfcMappedItem> MapUsage {
            get{
                if (invAggMapUsage == null) {
                    return null;
                }
                return ObjectStore.Get<Aggregate<IfcMappedItem>>((IInstance)invAggMapUsage);
            }
        }
        protected override void LoadValues(System.Data.DataRow row) {
            long? val_MappedRepresentation;
            if((val_MappedRepresentation=row.Field<long?>("MappedRepresentation"))!=null ) {
                refMappedRepresentation = new Unknown((int)val_MappedRepresentation.Value);
            }
            long? val_MapUsage;
            if((val_MapUsage=row.Field<long?>("MapUsage"))!=null ) {
                invAggMapUsage = ObjectStore.Get<Aggregate<IfcMappedItem>>((long)(int)val_MapUsage.Value);
            }
        }
    }
}
