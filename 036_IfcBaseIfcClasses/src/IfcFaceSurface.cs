/*
 * Ties a face to its underlying surface plus a same-sense flag. The surface is cached as an
 * Unknown built from its store id, and IfcSurfaceOrFaceSurface lets the face be used where that
 * select type is accepted.
 */
namespace Ifc.Base.IfcClasses
{
    using System.Data;
    using System;
    public class IfcFaceSurface : IfcFace, IfcSurfaceOrFaceSurface
    {
        private Unknown refFaceSurface;

        public System.Nullable<bool> SameSense
        {
            get
            {
                return ((System.Nullable<bool>)(this.Attributes["SameSense"]));
            }
            set
            {
                this.SetAttribute("SameSense", value);
            }
        }

        public IfcSurface FaceSurface
        {
            get
            {
                if ((this.refFaceSurface == null))
                {
                    return null;
                }
                else
                {
                    return ObjectStore.Get<IfcSurface>(this.refFaceSurface);
                }
            }
            set
            {
                // Only the returned id is retained, so reading FaceSurface back goes through
                // ObjectStore.Get<IfcSurface> instead of returning the assigned object.
                long tempValue = ObjectStore.SetInstanceAttribute(this, "FaceSurface", value);
                this.refFaceSurface = new Unknown(((int)(tempValue)));
            }
        }

        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            long? tempFaceSurface = row.Field<long?>("FaceSurface");
            if (tempFaceSurface.HasValue)
            {
                this.refFaceSurface = new Unknown(((int)(tempFaceSurface.Value)));
            }
        }
    }
}
