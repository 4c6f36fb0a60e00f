/*
 * Connects a relationship to a related structural activity. The activity is held as an EdmUnknown
 * row id, resolved to an IfcStructuralActivity by ObjectStore.Get when read, or null when the
 * column was DBNull.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcRelConnectsStructuralActivity : IfcRelConnects
    {
        private EdmUnknown refRelatedStructuralActivity;
        public IfcStructuralActivity RelatedStructuralActivity
        {
            get
            {
                if (refRelatedStructuralActivity == null) return null;
                return ObjectStore.Get<IfcStructuralActivity>(refRelatedStructuralActivity);
            }
        }

        protected override void LoadValues(System.Data.DataRow row) {
            base.LoadValues(row);
            var _RelatedStructuralActivity = row.Field<int?>("RelatedStructuralActivity");
            if (_RelatedStructuralActivity.HasValue) refRelatedStructuralActivity = new EdmUnknown(_RelatedStructuralActivity.Value);
        }
    }
}
