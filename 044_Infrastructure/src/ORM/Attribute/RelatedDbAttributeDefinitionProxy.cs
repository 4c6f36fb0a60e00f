/*
 * Exposes an attribute of a related item as a read-only attribute on the owning item. Display and
 * type settings are copied from the wrapped definition at construction. Select expressions are
 * delegated to the wrapped definition with this proxy's relation alias. Value access first
 * resolves the related object from the owning item through GetOrCreateRelatedObject, then reads or
 * creates the wrapped attribute there. FromPart and JoinParameters carry the join data for the
 * query.
 */
using Infrastructure.ORM.Relations;
using System.Collections.Generic;

namespace Infrastructure.ORM.Attribute
{
    public class RelatedDbAttributeDefinitionProxy : DbAttributeDefinition, IWrappedDbAttributeDefinitionProxy, IDbExternalFromAttributeDefinition, IHasDependentDbAttributeDefinitions, IContextDbAttributeDefinition
    {
        private readonly DbAttributeDefinition wrappedDefinition;
        private readonly ISingleInverseRelatedItemDefinition relatedObjectDefinition;
        public IRelatedItemDefinitionBase RelatedObjectDefinition => relatedObjectDefinition;
        public string RelationAlias { get; private set; }
        /// <summary>
        /// Both select properties require the wrapped definition to implement
        /// IContextDbAttributeDefinition; otherwise the cast throws.
        /// </summary>
        public override string SelectAttrib => GetSelectAttrib(RelationAlias);
        public override string SelectAs => GetSelectAs(RelationAlias);
        public IEnumerable<DbAttributeDefinition> DependentDefinitions
        {
            get
            {
                // Builds a new list on each read, holding the relation's foreign key definitions,
                // or an empty list when there are none.
                var list = new List<DbAttributeDefinition>();
                var fks = relatedObjectDefinition.ForeignKeyDefinitions;
                if (fks != null)
                {
                    list.AddRange(fks);
                }
                return list;
            }
        }

        public string FromPart { get; private set; }
        public Dictionary<string, object> JoinParameters { get; private set; }

        public RelatedDbAttributeDefinitionProxy(string stringId, DbAttributeDefinition wrappedDefinition, ISingleInverseRelatedItemDefinition relatedObjectDefinition, string relationAlias, string fromPart, Dictionary<string, object> joinParams) : base(stringId)
        {
            this.wrappedDefinition = wrappedDefinition;
            this.relatedObjectDefinition = relatedObjectDefinition;
            RelationAlias = relationAlias;
            AttributeGroupFormat = this.wrappedDefinition.AttributeGroupFormat;
            LabelFormat = this.wrappedDefinition.LabelFormat;
            LabelDescriptionFormat = this.wrappedDefinition.LabelDescriptionFormat;
            LongLabelFormat = this.wrappedDefinition.LongLabelFormat;
            AttributeType = this.wrappedDefinition.AttributeType;
            NumberOfDigits = this.wrappedDefinition.NumberOfDigits;
            Precision = this.wrappedDefinition.Precision;
            // Always read-only and not loaded by default, whatever the wrapped definition says.
            IsReadOnly = true;
            IsDefaultIncludedInLoad = false;
            FromPart = fromPart;
            JoinParameters = joinParams;
        }

        public bool HasWrappedAttribute(DbParametricItem forItem)
        {
            var wrappedIt = relatedObjectDefinition.GetOrCreateRelatedObject(forItem);
            return wrappedIt != null && wrappedIt.HasAttribute(wrappedDefinition);
        }

        public DbAttribute GetWrappedAttribute(DbParametricItem forItem)
        {
            var wrappedIt = relatedObjectDefinition.GetOrCreateRelatedObject(forItem);
            // Null when the owning item has no related object.
            return wrappedIt != null ? wrappedIt.GetAttribute(wrappedDefinition) : null;
        }

        public override IValueAttribute CreateAttribute(DbParametricItem forItem)
        {
            var wrappedIt = relatedObjectDefinition.GetOrCreateRelatedObject(forItem);
            IValueAttribute attrib = null;
            if (wrappedIt != null)
            {
                // The attribute belongs to the related item, not to forItem; null is returned when
                // there is no related item.
                attrib = wrappedDefinition.CreateAttribute(wrappedIt);
            }
            return attrib;
        }

        public override bool LoadPersistedValue(object value, DbParametricItem onItem)
        {
            var bRb = base.LoadPersistedValue(value, onItem);
            var wrappedIt = relatedObjectDefinition.GetOrCreateRelatedObject(onItem);
            // Loading a non-empty value clears IsNew on the related item; an empty value leaves
            // that flag as it is.
            if (wrappedIt != null && wrappedIt.IsNew && !Data.DBUtil.IsValueEmpty(value))
            {
                wrappedIt.IsNew = false;
            }
            return bRb;
        }

        public bool ReplaceEmptyWithNull()
        {
            var valueAttribute = wrappedDefinition as DbValueAttributeDefinition;
            // False unless the wrapped definition is a DbValueAttributeDefinition with
            // ReplaceEmptyWithNull set.
            return valueAttribute != null && valueAttribute.ReplaceEmptyWithNull;
        }

        public bool IsSinglePropertyFor<TDbITem, TWrappedItem>(object staticValue)
            where TDbITem : DbParametricItem
            where TWrappedItem : DbParametricItem, new()
        {
            // Only a relation of exactly this generic definition type can answer; any other
            // relation yields false.
            var singlePropertyDef = relatedObjectDefinition as SingleInverseRelatedItemDefinition<TDbITem, TWrappedItem>;
            return singlePropertyDef != null && singlePropertyDef.IsSinglePropertyFor(staticValue);
        }

        public bool IsSinglePropertyFor<TItem, TWrappedItem>()
            where TItem : DbParametricItem, new()
            where TWrappedItem : DbParametricItem, new()
        {
            // A pure type test on the relation definition; no value is involved.
            return relatedObjectDefinition is SingleInverseRelatedItemDefinition<TItem, TWrappedItem>;
        }

        public string GetSelectAttrib(string relationAlias)
        {
            return ((IContextDbAttributeDefinition)wrappedDefinition).GetSelectAttrib(relationAlias);
        }

        public string GetSelectAs(string relationAlias)
        {
            return ((IContextDbAttributeDefinition)wrappedDefinition).GetSelectAs(relationAlias);
        }

        public void OverrideAttributeType(AttributeType newAttributeType)
        {
            // Replaces the type copied from the wrapped definition in the constructor.
            AttributeType = newAttributeType;
        }

    }
}
