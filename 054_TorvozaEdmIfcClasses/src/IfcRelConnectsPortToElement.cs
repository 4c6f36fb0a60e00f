/*
 * Connects a port to an element. Both sides are kept as EdmUnknown row ids and typed as IfcPort or
 * IfcElement only when their getters call ObjectStore.Get.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcRelConnectsPortToElement : IfcRelConnects
    {
        private EdmUnknown refRelatingPort;
        public IfcPort RelatingPort
        {
            get
            {
                if (refRelatingPort == null) return null;
                return ObjectStore.Get<IfcPort>(refRelatingPort);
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
        /// A DBNull column leaves the field null, and the matching getter then returns null.
        /// </summary>
        protected override void LoadValues(System.Data.DataRow row) {
            base.LoadValues(row);
            var _RelatingPort = row.Field<int?>("RelatingPort");
            if (_RelatingPort.HasValue) refRelatingPort = new EdmUnknown(_RelatingPort.Value);
            var _RelatedElement = row.Field<int?>("RelatedElement");
            if (_RelatedElement.HasValue) refRelatedElement = new EdmUnknown(_RelatedElement.Value);
        }
    }
}
