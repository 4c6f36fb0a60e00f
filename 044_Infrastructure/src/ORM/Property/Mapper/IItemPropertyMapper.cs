using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Relations;

namespace Infrastructure.ORM.Property.Mapper
{
    /// <summary>
    /// The properties of an item type as the program shows them: grouped attributes, the mappers
    /// of related items and the extra (single inverse related) properties.
    /// </summary>
    public interface IItemPropertyMapper
    {
        Type TargetType { get; }

        IEnumerable<IPropertyGroup> PropertyGroups { get; }

        /// <summary>Related mappers that are not internal.</summary>
        IEnumerable<IPropertyMapperInfo> RelatedPropertiesMappers { get; }

        IEnumerable<IPropertyMapperInfo> RelatedPropertiesMappersIncludingInternalRelations { get; }

        IItemPropertyMapperGroupsOrderer AttributeAndGroupsOrderer { get; }

        IEnumerable<AttributeDefinition> GetAllProperties();

        IEnumerable<AttributeDefinition> GetBaseProperties();

        RelatedDbAttributeDefinitionProxy GetExtraPropertyDefinition<TWrapped>(object staticValue) where TWrapped : DbParametricItem, new();

        IEnumerable<DbAttributeDefinition> GetExtraPropertyDefinitions<TWrapped>() where TWrapped : DbParametricItem, new();

        DbRelationAttributeDefinition<TRelatedItem> GetExtraRelatedPropertyDefinition<TRelatedItem>(object staticValue) where TRelatedItem : DbParametricItem, new();

        /// <summary>The relation attribute of the one extra related mapper of that type (null if there is none).</summary>
        DbRelationAttributeDefinition<TRelatedItem> GetExtraRelatedPropertyDefinition<TRelatedItem>() where TRelatedItem : DbParametricItem, new();

        DbRelationAttributeDefinition<TRelatedItem> GetExtraRelatedPropertyDefinition<TRelatedItem>(DbParametricItem staticValue) where TRelatedItem : DbParametricItem, new();

        IRuntimeItemPropertyMapperExtra<TRelatedItem> GetExtraRelatedMapper<TRelatedItem>(object staticValue) where TRelatedItem : DbParametricItem, new();

        IRuntimeItemPropertyMapperExtra<TRelatedItem> GetExtraRelatedMapper<TRelatedItem>(DbParametricItem staticValue) where TRelatedItem : DbParametricItem, new();
    }

    public interface IItemPropertyMapper<TDbItem> : IItemPropertyMapper where TDbItem : DbParametricItem
    {
        /// <summary>The mapper of a related item, named by its property (the one-type-argument form callers use).</summary>
        IRuntimeItemPropertyMapper<TRelatedItem> GetRelatedMapper<TRelatedItem>(Expression<Func<TDbItem, TRelatedItem>> sourcePropertyLambda) where TRelatedItem : DbParametricItem;

        AttributeDefinition GetProperty<TProperty>(Expression<Func<TDbItem, TProperty>> sourcePropertyLambda);
    }

    /// <summary>
    /// A mapper seen through a relation (its Context): its attributes are the related item's,
    /// reached through that relation.
    /// </summary>
    public interface IRuntimeItemPropertyMapper : IItemPropertyMapper
    {
        /// <summary>The related mappers, each without its own related mappers.</summary>
        IEnumerable<IPropertyMapperInfo> RelatedPropertiesMappersNoneReqursive { get; }

        IRelatedItemDefinition Context { get; }

        /// <summary>The one attribute this related mapper stands for in the owner's list, if any.</summary>
        AttributeDefinition ExposeAsAttribute { get; }

        bool CanCloneWithParentContext(IRelatedItemDefinition contextToApply);

        IRuntimeItemPropertyMapper CloneWithParentContext(IRelatedItemDefinition context);

        bool IsSinglePropertyFor(object staticValue);

        bool IsBoundTo(PropertyInfo propertyInfo);
    }

    /// <summary>
    /// A related mapper that can also show itself as one attribute with value choices.
    /// </summary>
    public interface IRuntimeItemPropertyMapper<TItem> : IRuntimeItemPropertyMapper, IItemPropertyMapper<TItem> where TItem : DbParametricItem
    {
        void AsValueOptionsAttribute<TSource, TProperty>(FormattableString labelFormat, FormattableString groupFormat, bool includeEmptyValueChoice, IList<TItem> options, Expression<Func<TItem, TProperty>> displayPropertyLambda)
            where TSource : DbParametricItem;

        /// <summary>Fixed options, whatever items are edited.</summary>
        void AsValueOptionsAttribute<TProperty>(FormattableString labelFormat, FormattableString groupFormat, bool includeEmptyValueChoice, IList<TItem> options, Expression<Func<TItem, TProperty>> displayPropertyLambda);

        void AsDynamicValueOptionsAttribute<TSource, TProperty>(FormattableString labelFormat, FormattableString groupFormat, Func<IEnumerable<TSource>, IList<TItem>> optionsFunc, Expression<Func<TItem, TProperty>> displayPropertyLambda, bool includeEmptyValueOption = true)
            where TSource : DbParametricItem;
    }

    public interface IRuntimeItemPropertyMapperExtra<TItem> : IRuntimeItemPropertyMapper<TItem> where TItem : DbParametricItem
    {
    }

    /// <summary>
    /// A related mapper in its owner: the prefix and group its attributes are shown under.
    /// </summary>
    public interface IPropertyMapperInfo
    {
        FormattableString Prefix { get; }

        FormattableString AttributeGroup { get; }

        bool IsInternal { get; }

        PropertyMapperInfoVisibility Visibility { get; set; }

        bool NeverIncludeGroupPrefix { get; set; }

        IRuntimeItemPropertyMapper Mapper { get; }

        IPropertyMapperInfo WithNeverIncludeGroupPrefix(bool neverIncludeGroupPrefix = true);

        IPropertyMapperInfo WithVisibility(PropertyMapperInfoVisibility visibility);

        IPropertyMapperInfo WithAttributeGroup(FormattableString attributeGroup);

        bool IsBoundTo(PropertyInfo propertyInfo);
    }

    /// <summary>
    /// Where a related mapper's attributes are offered: Primary and Visible mappers are expanded in
    /// the attribute hierarchy, Internal ones are hidden from RelatedPropertiesMappers; the other
    /// values are set by the domain mappers for their views.
    /// </summary>
    public enum PropertyMapperInfoVisibility
    {
        Primary,
        Visible,
        Internal,
        All,
        Extended,
        Expert,
        AdvancedOnly,
        OnlyInDetails,
        OnlyGrid,
        NoView,
        RemoveWithoutRemovingColumn
    }

    /// <summary>
    /// A named group of attributes.
    /// </summary>
    public interface IPropertyGroup
    {
        FormattableString GroupNameFormat { get; }

        string GroupName { get; }

        string GroupKey { get; }

        IList<AttributeDefinition> Attributes { get; }
    }

    public interface IItemPropertyMapperGroupsOrderer
    {
        /// <summary>The position of a group among its mapper's groups.</summary>
        int GetDesiredOrderPosition(FormattableString groupLabel);
    }

    /// <summary>
    /// Hands out the property mapper of each item type.
    /// </summary>
    public interface IItemPropertyMapperFactory
    {
        IItemPropertyMapper Get(Type type);

        void Add<TDbItem>(Func<ItemPropertyMapper<TDbItem>> initMapperFunc) where TDbItem : DbParametricItem, new();

        void AddIfNotExists<TDbItem>(Func<ItemPropertyMapper<TDbItem>> initMapperFunc) where TDbItem : DbParametricItem, new();

        void ClearCache();
    }
}
