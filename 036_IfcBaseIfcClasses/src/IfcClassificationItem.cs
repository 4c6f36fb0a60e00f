/*
 * Models one entry in a classification: a title label, an optional notation facet, the
 * classification it belongs to, and two inverse lists of item relationships. The title is a string
 * attribute. The notation and owning classification are settable cached references. The two
 * inverse lists have no setters, so only LoadValues fills them from row ids. Every getter returns
 * null until its field is set and otherwise resolves the cached object through ObjectStore.
 */
using System.Data;
using Ifc.Base;

namespace Ifc.Base.IfcClasses
{
    public class IfcClassificationItem : Instance
    {
        IfcClassificationNotationFacet refNotation;
        IfcClassification refItemOf;
        /// <summary>
        /// Holds the relationships that list this item among their related items. LoadValues is the
        /// only writer.
        /// </summary>
        Aggregate<IfcClassificationItemRelationship> invAggIsClassifiedItemIn;
        /// <summary>
        /// Holds the relationships in which this item is the relating item. LoadValues is the only
        /// writer.
        /// </summary>
        Aggregate<IfcClassificationItemRelationship> invAggIsClassifyingItemIn;

        /// <summary>
        /// INVERSE IsClassifiedItemIn : LIST [0:?] OF IfcClassificationItemRelationship FOR RelatedItems;
        /// </summary>
        public Aggregate<IfcClassificationItemRelationship> IsClassifiedItemIn => invAggIsClassifiedItemIn is null ? null : 
          ObjectStore.Get<Aggregate<IfcClassificationItemRelationship>>(invAggIsClassifiedItemIn);

        /// <summary>
        /// INVERSE IsClassifyingItemIn : LIST [0:?] OF IfcClassificationItemRelationship FOR RelatingItem;
        /// </summary>
        public Aggregate<IfcClassificationItemRelationship> IsClassifyingItemIn => invAggIsClassifyingItemIn is null ?  null : 
          ObjectStore.Get<Aggregate<IfcClassificationItemRelationship>>(invAggIsClassifyingItemIn);

        public IfcLabel Title
        {
            get => (IfcLabel)(string)Attributes["Title"];
            set => SetAttribute("Title", (string)value);
        }

        public IfcClassificationNotationFacet Notation
        {
            // With no cached facet this returns null without asking ObjectStore.
            get => refNotation is null ? null : ObjectStore.Get<IfcClassificationNotationFacet>(refNotation);
            set
            {
                ObjectStore.SetInstanceAttribute(this, "Notation", value);
                refNotation = value;
            }
        }

        public IfcClassification ItemOf
        {
            get => refItemOf is null ? null : ObjectStore.Get<IfcClassification>(refItemOf);
            set
            {
                // The store is told first, so a failing call leaves the cached owner unchanged.
                ObjectStore.SetInstanceAttribute(this, "ItemOf", value);
                refItemOf = value;
            }
        }

        protected override void LoadValues(System.Data.DataRow row)
        {
            // refId is reused for Notation and then ItemOf, and each null column just skips its
            // assignment.
            var refId = row.Field<long?>("Notation");
            if (refId.HasValue)
                refNotation = ObjectStore.Get<IfcClassificationNotationFacet>((int)refId.Value, false);

            refId = row.Field<long?>("ItemOf");
            if (refId.HasValue)
                refItemOf = ObjectStore.Get<IfcClassification>((int)refId.Value, false);

            // The two inverse aggregates load the same way; a null id leaves that list null rather
            // than empty.
            var aggId = row.Field<long?>("IsClassifiedItemIn");
            if (aggId.HasValue)
                invAggIsClassifiedItemIn = ObjectStore.Get<Aggregate<IfcClassificationItemRelationship>>((int)aggId.Value, false);

            aggId = row.Field<long?>("IsClassifyingItemIn");
            if (aggId.HasValue)
                invAggIsClassifyingItemIn = ObjectStore.Get<Aggregate<IfcClassificationItemRelationship>>((int)aggId.Value, false);
        }
    }
}
