/*
 * Links an element to a structural member. Both references are stored as EdmUnknown row ids and
 * are typed only inside their getters.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcRelConnectsStructuralElement : IfcRelConnects
    {
        private EdmUnknown refRelatingElement;
        public IfcElement RelatingElement
        {
            get
            {
                if (refRelatingElement == null) return null;
                return ObjectStore.Get<IfcElement>(refRelatingElement);
            }
        }
        private EdmUnknown refRelatedStructuralMember;
        public IfcStructuralMember RelatedStructuralMember
        {
            get
            {
                if (refRelatedStructuralMember == null) return null;
                return ObjectStore.Get<IfcStructuralMember>(refRelatedStructuralMember);
            }
        }

        /// <summary>
        /// Neither id is looked up here. A DBNull cell leaves its field null, so the matching
        /// property returns null instead of calling ObjectStore.
        /// </summary>
        protected override void LoadValues(System.Data.DataRow row) {
            base.LoadValues(row);
            var _RelatingElement = row.Field<int?>("RelatingElement");
            if (_RelatingElement.HasValue) refRelatingElement = new EdmUnknown(_RelatingElement.Value);
            var _RelatedStructuralMember = row.Field<int?>("RelatedStructuralMember");
            if (_RelatedStructuralMember.HasValue) refRelatedStructuralMember = new EdmUnknown(_RelatedStructuralMember.Value);
        }
    }
}
