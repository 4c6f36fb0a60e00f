using System;
using System.Collections.Generic;
using System.Reflection;
using Infrastructure.Data;
using Infrastructure.ORM.Attribute;

namespace Infrastructure.ORM.Relations
{
    /// <summary>
    /// A relation from an item to another item, reached through foreign keys and joined under an
    /// alias; its attributes are seen through wrapped definitions.
    /// </summary>
    public interface IRelatedItemDefinitionBase
    {
        Type RelatedItemType { get; }

        IList<DbAttributeDefinition> ForeignKeyDefinitions { get; }

        IEnumerable<DbAttributeDefinition> PropertyBoundSiblingAttributes { get; }

        string RelationAlias { get; }

        string PublicRelationAlias { get; }

        DbParametricItem GetOrCreateRelatedObject(DbParametricItem forItem);

        DbParametricItem GetRelatedObject(DbParametricItem forItem);

        WrappedDbAttributeDefinitionProxy WrapAttributeDefinition(DbAttributeDefinition definition);

        bool IsSinglePropertyFor(object staticValue);
    }

    /// <summary>
    /// A relation where this item holds the foreign key of the related one (many to one).
    /// </summary>
    public interface IRelatedItemDefinition : IRelatedItemDefinitionBase
    {
        DbAttributeDefinition ForeignKeyDefinition { get; }

        /// <summary>The related item's keys the foreign keys refer to, in the same order.</summary>
        IList<DbValueAttributeDefinition> RelatedKeyDefinitions { get; }

        PropertyInfo PropertyInfo { get; }

        bool AlwaysInclude { get; }

        bool RecursiveEvaluateContext(Func<IRelatedItemDefinition, bool> evaluator);

        bool IsSameRelationAs(IRelatedItemDefinition context);

        bool IsSameRelationWithParentAs(IRelatedItemDefinition source, IRelatedItemDefinitionBase parent);

        bool CanContainAttributeByStringId(string stringId);

        bool CanContainAttributeByPublicId(string publicId);

        bool CanContainRelationByStringId(string stringId);

        IRelatedItemDefinition CloneWithParent(IRelatedItemDefinitionBase parentRelated);

        void CreateRelatedLazyItem(DbParametricItem forItem, ISqlExecuter executer);

        bool HasRelatedObjectFor(DbParametricItem forItem);

        void ClearValue(DbParametricItem forItem);

        void SetRelatedObject(DbParametricItem value, DbParametricItem forItem);

        void LoadContainedItem(DbParametricItem containedItem, DbParametricItem forItem);

        void RefreshKeyAttributes(DbParametricItem onItem, bool setNullValues = false);

        DbFilter GetFilterForRelatedItem(DbParametricItem related);
    }

    /// <summary>
    /// A relation where the related item holds the key of this one and exactly one related row
    /// (picked by static values) is shown as an attribute of this item.
    /// </summary>
    public interface ISingleInverseRelatedItemDefinition : IRelatedItemDefinitionBase
    {
        IList<(DbValueAttributeDefinition, object)> StaticValues { get; }

        string StringId { get; }

        RelatedDbAttributeDefinitionProxy GetAttributeDefinition();

        IRelatedItemDefinitionBase CloneWithParent(IRelatedItemDefinitionBase parentRelatedDefinition);

        void GetFromPart(string parentRelatedAlias, string definitionRelationAlias, out string fromPartRes, out Dictionary<string, object> joinParams);

        bool IsModified(DbParametricItem wrappedItem);

        bool PersistValue(DbParametricItem wrappedItem, DbParametricItem forItem, ISqlExecuter executer);
    }
}
