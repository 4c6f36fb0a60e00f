/*
 * Links one relating classification item to a list of related items. Both are cached references
 * that LoadValues sets from row ids, that setters register with ObjectStore before caching, and
 * that getters resolve through ObjectStore, or return as null when unset.
 */
using System.Data;
using Ifc.Base;

namespace Ifc.Base.IfcClasses
{
    public class IfcClassificationItemRelationship : Instance
    {
        IfcClassificationItem refRelatingItem;
        Aggregate<IfcClassificationItem> aggRelatedItems;

        public IfcClassificationItem RelatingItem
        {
            get=> refRelatingItem is null ? null : ObjectStore.Get<IfcClassificationItem>(refRelatingItem);
            set
            {
                ObjectStore.SetInstanceAttribute(this, "RelatingItem", value);
                refRelatingItem = value;
            }
        }

        public Aggregate<IfcClassificationItem> RelatedItems
        {
            get => aggRelatedItems is null ? null : ObjectStore.Get<Aggregate<IfcClassificationItem>>(aggRelatedItems);
            set
            {
                // The aggregate is registered as an aggregate attribute, not an instance
                // attribute, matching how RelatedItems is looked up.
                ObjectStore.SetAggregateAttribute(this, "RelatedItems", value);
                aggRelatedItems = value;
            }
        }

        protected override void LoadValues(System.Data.DataRow row)
        {
            var refId = row.Field<long?>("RelatingItem");
            if (refId.HasValue)
                refRelatingItem = ObjectStore.Get<IfcClassificationItem>((int)refId.Value, false);

            // RelatedItems is loaded independently of RelatingItem, so either can be missing from
            // the row.
            var aggId = row.Field<long?>("RelatedItems");
            if (aggId.HasValue)
                aggRelatedItems = ObjectStore.Get<Aggregate<IfcClassificationItem>>((int)aggId.Value, false);
        }
    }
}
