/*
 * Loads a face bound: the nullable Orientation flag and a loop reference that is resolved only
 * when Bound is read.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class IfcFaceBound : IfcTopologicalRepresentationItem
    {
        private EdmUnknown refBound;
        public bool? Orientation { get; private set; }
        public IfcLoop Bound => refBound == null ? null : ObjectStore.Get<IfcLoop>(refBound);
        protected override void LoadValues(System.Data.DataRow row)
        {
            base.LoadValues(row);
            Orientation = row.Field<bool?>("Orientation");
            var iBound = row.Field<int?>("Bound");
            // The bound is kept as an EdmUnknown that wraps the row id, and it is turned into an
            // IfcLoop through ObjectStore only when Bound is accessed.
            if (iBound.HasValue) refBound = new EdmUnknown(iBound.Value);
        }
    }
}
