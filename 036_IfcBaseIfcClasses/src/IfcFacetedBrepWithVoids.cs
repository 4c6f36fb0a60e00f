/*
 * Adds a list of closed-shell voids to a manifold solid brep. The list is cached as an aggregate
 * that is filled from the row or set through the store.
 */
namespace Ifc.Base.IfcClasses
{
    using System.Data;
    public class IfcFacetedBrepWithVoids : IfcManifoldSolidBrep
    {
        private Aggregate<IfcClosedShell> aggVoids;

        public Aggregate<IfcClosedShell> Voids
        {
            get
            {
                if ((this.aggVoids == null))
                {
                    return null;
                }
                else
                {
                    return ObjectStore.Get<Aggregate<IfcClosedShell>>(((IInstance)(this.aggVoids)));
                }
            }
            set
            {
                ObjectStore.SetAggregateAttribute(this, "Voids", value);
                this.aggVoids = value;
            }
        }

        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            long? tempVoids = row.Field<long?>("Voids");
            if (tempVoids.HasValue)
            {
                // A DBNull Voids column leaves aggVoids null, so Voids returns null instead of an
                // empty list.
                this.aggVoids = ObjectStore.Get<Aggregate<IfcClosedShell>>(((long)(((int)(tempVoids.Value)))), false, null);
            }
        }
    }
}
