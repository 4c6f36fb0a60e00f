/*
 * Models a surface as a list of connected face sets, cached as an aggregate. Implementing
 * IfcSurfaceOrFaceSurface lets it be used wherever that select type is accepted.
 */
namespace Ifc.Base.IfcClasses
{
    using System.Data;
    public class IfcFaceBasedSurfaceModel : IfcGeometricRepresentationItem, IfcSurfaceOrFaceSurface
    {
        private Aggregate<IfcConnectedFaceSet> aggFbsmFaces;

        public Aggregate<IfcConnectedFaceSet> FbsmFaces
        {
            get
            {
                if ((this.aggFbsmFaces == null))
                {
                    return null;
                }
                else
                {
                    return ObjectStore.Get<Aggregate<IfcConnectedFaceSet>>(((IInstance)(this.aggFbsmFaces)));
                }
            }
            set
            {
                // SetAggregateAttribute runs before the field is assigned, so a failure there
                // leaves the old aggFbsmFaces in place.
                ObjectStore.SetAggregateAttribute(this, "FbsmFaces", value);
                this.aggFbsmFaces = value;
            }
        }

        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            long? tempFbsmFaces = row.Field<long?>("FbsmFaces");
            if (tempFbsmFaces.HasValue)
            {
                this.aggFbsmFaces = ObjectStore.Get<Aggregate<IfcConnectedFaceSet>>(((long)(((int)(tempFbsmFaces.Value)))), false, null);
            }
        }
    }
}
