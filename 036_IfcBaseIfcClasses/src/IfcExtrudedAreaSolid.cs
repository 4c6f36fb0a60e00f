/*
 * Adds an extrusion depth and direction to a swept area solid. The depth is a nullable double in
 * the Attributes dictionary, and the direction is a cached IfcDirection reference, either loaded
 * from the row or set through the store.
 */
namespace Ifc.Base.IfcClasses
{
    using System.Data;
    using System;
    public class IfcExtrudedAreaSolid : IfcSweptAreaSolid
    {
        private IfcDirection refExtrudedDirection;

        public IfcPositiveLengthMeasure Depth
        {
            get
            {
                // A stored value that is neither a boxed double nor null makes the unboxing cast
                // throw InvalidCastException.
                return ((IfcPositiveLengthMeasure)(((System.Nullable<double>)(this.Attributes["Depth"]))));
            }
            set
            {
                this.SetAttribute("Depth", ((System.Nullable<double>)(value)));
            }
        }

        public IfcDirection ExtrudedDirection
        {
            get
            {
                if ((this.refExtrudedDirection == null))
                {
                    return null;
                }
                else
                {
                    return ObjectStore.Get<IfcDirection>(((IInstance)(this.refExtrudedDirection)));
                }
            }
            set
            {
                // The store is told first, so the cached reference changes only after
                // SetInstanceAttribute returns.
                ObjectStore.SetInstanceAttribute(this, "ExtrudedDirection", value);
                this.refExtrudedDirection = value;
            }
        }

        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            long? tempExtrudedDirection = row.Field<long?>("ExtrudedDirection");
            if (tempExtrudedDirection.HasValue)
            {
                this.refExtrudedDirection = ObjectStore.Get<IfcDirection>(((long)(((int)(tempExtrudedDirection.Value)))), false, null);
            }
        }
    }
}
