/*
 * Extends element connections for path elements. It adds a connection type for each side, parsed
 * from its enum name, and two aggregates of nullable integers for the relating and related
 * priorities. The aggregates are looked up through ObjectStore.Get at load time and again on each
 * read.
 */
using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcRelConnectsPathElements : IfcRelConnectsElements
    {
        public IfcConnectionTypeEnum RelatedConnectionType { get; private set; }
        public IfcConnectionTypeEnum RelatingConnectionType { get; private set; }
        private EdmAggregate<int?> aggRelatingPriorities;
        public EdmAggregate<int?> RelatingPriorities
        {
            get
            {
                if (aggRelatingPriorities == null) return null;
                return ObjectStore.Get<EdmAggregate<int?>>(aggRelatingPriorities);
            }
        }
        private EdmAggregate<int?> aggRelatedPriorities;
        public EdmAggregate<int?> RelatedPriorities
        {
            get
            {
                if (aggRelatedPriorities == null) return null;
                return ObjectStore.Get<EdmAggregate<int?>>(aggRelatedPriorities);
            }
        }

        protected override void LoadValues(System.Data.DataRow row) {
            base.LoadValues(row);
            var _RelatedConnectionType = row.Field<string>("RelatedConnectionType");
            // A null or empty cell leaves the connection type at the enum's default value. An
            // unknown or differently cased name makes Enum.Parse throw an ArgumentException and
            // ends the load.
            if (!string.IsNullOrEmpty(_RelatedConnectionType)) RelatedConnectionType = (IfcConnectionTypeEnum)Enum.Parse(typeof(IfcConnectionTypeEnum), _RelatedConnectionType);
            var _RelatingConnectionType = row.Field<string>("RelatingConnectionType");
            if (!string.IsNullOrEmpty(_RelatingConnectionType)) RelatingConnectionType = (IfcConnectionTypeEnum)Enum.Parse(typeof(IfcConnectionTypeEnum), _RelatingConnectionType);
            var _RelatingPriorities = row.Field<int?>("RelatingPriorities");
            // The aggregate is fetched only when an id is present, so RelatingPriorities returns
            // null, not an empty aggregate, for a DBNull column.
            if (_RelatingPriorities.HasValue) aggRelatingPriorities = ObjectStore.Get<EdmAggregate<int?>>(_RelatingPriorities.Value, false);
            var _RelatedPriorities = row.Field<int?>("RelatedPriorities");
            if (_RelatedPriorities.HasValue) aggRelatedPriorities = ObjectStore.Get<EdmAggregate<int?>>(_RelatedPriorities.Value, false);
        }
    }
}
