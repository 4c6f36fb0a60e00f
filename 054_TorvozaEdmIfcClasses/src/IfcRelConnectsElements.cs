/*
 * Connects two elements with optional connection geometry. All three references are read as
 * nullable row ids and wrapped in EdmUnknown without any lookup during loading. Each getter then
 * applies its declared type through ObjectStore.Get and returns null when the column was DBNull.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcRelConnectsElements : IfcRelConnects
    {
        private EdmUnknown refConnectionGeometry;
        public IfcConnectionGeometry ConnectionGeometry
        {
            get
            {
                if (refConnectionGeometry == null) return null;
                return ObjectStore.Get<IfcConnectionGeometry>(refConnectionGeometry);
            }
        }
        private EdmUnknown refRelatingElement;
        public IfcElement RelatingElement
        {
            get
            {
                if (refRelatingElement == null) return null;
                return ObjectStore.Get<IfcElement>(refRelatingElement);
            }
        }
        private EdmUnknown refRelatedElement;
        public IfcElement RelatedElement
        {
            get
            {
                if (refRelatedElement == null) return null;
                return ObjectStore.Get<IfcElement>(refRelatedElement);
            }
        }

        /// <summary>
        /// No reference is resolved here, so a row id that points to a missing or differently typed
        /// record is only met when its property is read.
        /// </summary>
        protected override void LoadValues(System.Data.DataRow row) {
            base.LoadValues(row);
            var _ConnectionGeometry = row.Field<int?>("ConnectionGeometry");
            if (_ConnectionGeometry.HasValue) refConnectionGeometry = new EdmUnknown(_ConnectionGeometry.Value);
            var _RelatingElement = row.Field<int?>("RelatingElement");
            if (_RelatingElement.HasValue) refRelatingElement = new EdmUnknown(_RelatingElement.Value);
            var _RelatedElement = row.Field<int?>("RelatedElement");
            if (_RelatedElement.HasValue) refRelatedElement = new EdmUnknown(_RelatedElement.Value);
        }
    }
}
