/*
 * Associates a constraint with objects. Intent is copied as text, and a DBNull cell gives null.
 * The relating constraint is held as an EdmUnknown row id and is resolved to an IfcConstraint by
 * ObjectStore.Get only when the property is read.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcRelAssociatesConstraint : IfcRelAssociates
    {
        public IfcLabel Intent { get; private set; }
        private EdmUnknown refRelatingConstraint;
        public IfcConstraint RelatingConstraint
        {
            get
            {
                if (refRelatingConstraint == null) return null;
                return ObjectStore.Get<IfcConstraint>(refRelatingConstraint);
            }
        }

        protected override void LoadValues(System.Data.DataRow row) {
            base.LoadValues(row);
            Intent = row.Field<string>("Intent");
            var _RelatingConstraint = row.Field<int?>("RelatingConstraint");
            if (_RelatingConstraint.HasValue) refRelatingConstraint = new EdmUnknown(_RelatingConstraint.Value);
        }
    }
}
