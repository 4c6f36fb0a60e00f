using System.Linq;
using System.Data;
using System.Runtime.CompilerServices;

namespace Ifc.Base.IfcClasses
{
    ///<summary>
    ///<para>
    ///A boxed half space is a half space limited in extent by a box.
    ///</para> 
    /// HISTORY Renamed to BoxedHalfSpace from ClassificationBox in IFC Release 2x Final.
    ///</summary>
    public class IfcBoxedHalfSpace : IfcHalfSpaceSolid
    {
        /// <summary>
        /// <para>
        /// The boundary of the box defined in the positioning coordinate system.
        /// </para> 
        /// </summary>
        public IfcBoundingBox Enclosure
        {
            // The enclosing box is looked up again in the store on each read, and is null when
            // unset.
            get
            {
                if (refEnclosure == null) return null;
                return ObjectStore.Get<IfcBoundingBox>((IInstance)refEnclosure);
            }
            set
            {
                // The store is updated first, so a failed write leaves the previous enclosure
                // cached.
                ObjectStore.SetInstanceAttribute(this, @"Enclosure", value);
                refEnclosure = value;
            }
        }
        private IfcBoundingBox refEnclosure;

        protected override void LoadValues(DataRow row)
        {
            // The half-space columns load through the base class before the Enclosure column is
            // read.
            base.LoadValues(row);
            long? valEnclosure = row.Field<long?>("Enclosure");
            if (valEnclosure.HasValue) refEnclosure = ObjectStore.Get<IfcBoundingBox>((int)valEnclosure.Value);
        }
    }
}
