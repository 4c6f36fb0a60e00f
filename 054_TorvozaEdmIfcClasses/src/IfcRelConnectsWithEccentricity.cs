/*
 * Adds a connection constraint to a structural member connection. It is held as an EdmUnknown row
 * id and resolved to an IfcConnectionGeometry only when read, or null when the column was DBNull.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcRelConnectsWithEccentricity : IfcRelConnectsStructuralMember
    {
        private EdmUnknown refConnectionConstraint;
        public IfcConnectionGeometry ConnectionConstraint
        {
            get
            {
                if (refConnectionConstraint == null) return null;
                return ObjectStore.Get<IfcConnectionGeometry>(refConnectionConstraint);
            }
        }

        protected override void LoadValues(System.Data.DataRow row) {
            base.LoadValues(row);
            var _ConnectionConstraint = row.Field<int?>("ConnectionConstraint");
            if (_ConnectionConstraint.HasValue) refConnectionConstraint = new EdmUnknown(_ConnectionConstraint.Value);
        }
    }
}
