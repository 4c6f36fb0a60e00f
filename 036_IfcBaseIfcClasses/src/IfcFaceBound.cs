/*
 * Pairs an orientation flag with a bounding loop. For the loop it keeps only an Unknown built from
 * the loop's store id, not the IfcLoop instance that was passed in.
 */
namespace Ifc.Base.IfcClasses
{
    using System.Data;
    using System;
    public class IfcFaceBound : IfcTopologicalRepresentationItem
    {
        private Unknown refBound;

        public System.Nullable<bool> Orientation
        {
            get
            {
                // Unboxes to bool?, so a null entry reads as null and a stored value of any other
                // type throws.
                return ((System.Nullable<bool>)(this.Attributes["Orientation"]));
            }
            set
            {
                this.SetAttribute("Orientation", value);
            }
        }

        public IfcLoop Bound
        {
            get
            {
                if ((this.refBound == null))
                {
                    return null;
                }
                else
                {
                    return ObjectStore.Get<IfcLoop>(this.refBound);
                }
            }
            set
            {
                // The setter keeps the id that SetInstanceAttribute returns, narrowed to int,
                // instead of the IfcLoop argument. The getter then resolves that Unknown through
                // ObjectStore.Get<IfcLoop>.
                long tempValue = ObjectStore.SetInstanceAttribute(this, "Bound", value);
                this.refBound = new Unknown(((int)(tempValue)));
            }
        }

        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            long? tempBound = row.Field<long?>("Bound");
            if (tempBound.HasValue)
            {
                this.refBound = new Unknown(((int)(tempBound.Value)));
            }
        }
    }
}
