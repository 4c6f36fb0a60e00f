/*
 * Represents a face by its list of bounds, cached as an aggregate. LoadValues fills it from the
 * row's Bounds id, or the setter replaces it after updating the store.
 */
namespace Ifc.Base.IfcClasses
{
    using System.Data;
    public class IfcFace : IfcTopologicalRepresentationItem
    {
        private Aggregate<IfcFaceBound> aggBounds;

        public Aggregate<IfcFaceBound> Bounds
        {
            get
            {
                // Null means no Bounds id was loaded and nothing was assigned, and in that case
                // the store is not consulted.
                if ((this.aggBounds == null))
                {
                    return null;
                }
                else
                {
                    return ObjectStore.Get<Aggregate<IfcFaceBound>>(((IInstance)(this.aggBounds)));
                }
            }
            set
            {
                ObjectStore.SetAggregateAttribute(this, "Bounds", value);
                this.aggBounds = value;
            }
        }

        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            long? tempBounds = row.Field<long?>("Bounds");
            if (tempBounds.HasValue)
            {
                this.aggBounds = ObjectStore.Get<Aggregate<IfcFaceBound>>(((long)(((int)(tempBounds.Value)))), false, null);
            }
        }
    }
}
