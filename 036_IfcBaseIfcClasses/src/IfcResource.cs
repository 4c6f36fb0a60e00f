/*
 * Abstract resource base that adds a read-only aggregate of resource assignments. The aggregate is
 * loaded from the row after the base class's own LoadValues runs and is resolved through
 * ObjectStore on each read.
 */
namespace Ifc.Base.IfcClasses {
    using Ifc.Base;
    using System.Data;
    
    public abstract class IfcResource : IfcObject  {
        private Aggregate<IfcRelAssignsToResource> invAggResourceOf;
        public Aggregate<IfcRelAssignsToResource> ResourceOf {
            get{
                if (invAggResourceOf == null) {
                    return null;
                }
                return ObjectStore.Get<Aggregate<IfcRelAssignsToResource>>((IInstance)invAggResourceOf);
            }
        }
        protected override void LoadValues(System.Data.DataRow row) {
            base.LoadValues(row);
            long? val_ResourceOf;
            // With a null column the field keeps its prior value, which is null on a fresh
            // instance.
            if((val_ResourceOf=row.Field<long?>("ResourceOf"))!=null ) {
                invAggResourceOf = ObjectStore.Get<Aggregate<IfcRelAssignsToResource>>((long)(int)val_ResourceOf.Value);
            }
        }
    }
}
