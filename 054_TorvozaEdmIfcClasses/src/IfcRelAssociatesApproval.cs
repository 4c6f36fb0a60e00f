/*
 * Adds a relating approval to an association. Unlike the untyped references elsewhere, the
 * approval is fetched as an IfcApproval through ObjectStore.Get while loading, and it is passed to
 * ObjectStore.Get again on each read.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcRelAssociatesApproval : IfcRelAssociates
    {
        private IfcApproval refRelatingApproval;
        public IfcApproval RelatingApproval
        {
            get
            {
                if (refRelatingApproval == null) return null;
                return ObjectStore.Get<IfcApproval>(refRelatingApproval);
            }
        }

        protected override void LoadValues(System.Data.DataRow row) {
            base.LoadValues(row);
            var _RelatingApproval = row.Field<int?>("RelatingApproval");
            if (_RelatingApproval.HasValue) refRelatingApproval = ObjectStore.Get<IfcApproval>(_RelatingApproval.Value, false);
        }
    }
}
