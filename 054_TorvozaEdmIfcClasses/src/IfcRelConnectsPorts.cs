/*
 * Connects two ports, with an optional realizing element. All three references are stored as
 * EdmUnknown row ids without any lookup while loading. Each getter applies its declared type
 * through ObjectStore.Get and returns null when its column was DBNull.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcRelConnectsPorts : IfcRelConnects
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
        private EdmUnknown refRelatedPort;
        public IfcPort RelatedPort
        {
            get
            {
                if (refRelatedPort == null) return null;
                return ObjectStore.Get<IfcPort>(refRelatedPort);
            }
        }
        private EdmUnknown refRealizingElement;
        public IfcElement RealizingElement
        {
            get
            {
                if (refRealizingElement == null) return null;
                return ObjectStore.Get<IfcElement>(refRealizingElement);
            }
        }

        /// <summary>
        /// The three ids are read independently, so any subset may be present. For example, a row
        /// with only RelatingPort set gives null for RelatedPort and RealizingElement.
        /// </summary>
        protected override void LoadValues(System.Data.DataRow row) {
            base.LoadValues(row);
            var _RelatingPort = row.Field<int?>("RelatingPort");
            if (_RelatingPort.HasValue) refRelatingPort = new EdmUnknown(_RelatingPort.Value);
            var _RelatedPort = row.Field<int?>("RelatedPort");
            if (_RelatedPort.HasValue) refRelatedPort = new EdmUnknown(_RelatedPort.Value);
            var _RealizingElement = row.Field<int?>("RealizingElement");
            if (_RealizingElement.HasValue) refRealizingElement = new EdmUnknown(_RealizingElement.Value);
        }
    }
}
