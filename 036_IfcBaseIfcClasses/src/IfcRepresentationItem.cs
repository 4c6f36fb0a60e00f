/*
 * Abstract base for representation items that carries two read-only back-reference aggregates, one
 * for layer assignments and one for styled items. LoadValues fills each from its row column when
 * that column is non-null. Each getter resolves the cached aggregate through ObjectStore, or
 * returns null if it was never loaded.
 */
namespace Ifc.Base.IfcClasses {
    using Ifc.Base;
    using System.Data;
    
    public abstract class IfcRepresentationItem : Ifc.Base.Instance, IfcLayeredItem, ISelectClass {
        /// <summary>
        /// Set only in LoadValues, as neither aggregate has a setter.
        /// </summary>
        private Aggregate<IfcPresentationLayerAssignment> invAggLayerAssignments;
        private Aggregate<IfcStyledItem> invAggStyledByItem;
        public Aggregate<IfcPresentationLayerAssignment> LayerAssignments {
            get{
                if (invAggLayerAssignments == null) {
                    return null;
                }
                return ObjectStore.Get<Aggregate<IfcPresentationLayerAssignment>>((IInstance)invAggLayerAssignments);
            }
        }
        public Aggregate<IfcStyledItem> StyledByItem {
            get{
                if (invAggStyledByItem == null) {
                    return null;
                }
                return ObjectStore.Get<Aggregate<IfcStyledItem>>((IInstance)invAggStyledByItem);
            }
        }
        protected override void LoadValues(System.Data.DataRow row) {
            long? val_LayerAssignments;
            // Row ids are read as long? and narrowed through int before the lookup; a null column
            // keeps the field as it was.
            if((val_LayerAssignments=row.Field<long?>("LayerAssignments"))!=null ) {
                invAggLayerAssignments = ObjectStore.Get<Aggregate<IfcPresentationLayerAssignment>>((long)(int)val_LayerAssignments.Value);
            }
            long? val_StyledByItem;
            if((val_StyledByItem=row.Field<long?>("StyledByItem"))!=null ) {
                invAggStyledByItem = ObjectStore.Get<Aggregate<IfcStyledItem>>((long)(int)val_StyledByItem.Value);
            }
        }
    }
}
