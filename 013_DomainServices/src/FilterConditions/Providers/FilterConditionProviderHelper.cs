using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;

namespace Domain.Services.FilterConditions.Providers
{
    /// <summary>
    /// Builds the pick-list conditions of the filter group providers: one condition per relation of
    /// TEntity, whose choices are the related items held in the item cache.
    /// </summary>
    internal class FilterConditionProviderHelper<TEntity> where TEntity : DbParametricItem, new()
    {
        private readonly IItemPropertyMapper<TEntity> mapper;

        public FilterConditionProviderHelper(IItemPropertyMapper<TEntity> mapper)
        {
            this.mapper = mapper;
        }

        /// <summary>
        /// The relation named by its property (e.g. article =&gt; article.Responsibility).
        /// </summary>
        public MultiSelectFilterConditionBase GetRelationConditionFromCache<TRelated>(Expression<Func<TEntity, TRelated>> relation,
            Func<TRelated, string> label, IItemCache cache, Func<TRelated, bool> include = null)
            where TRelated : DbParametricItem, new()
        {
            var property = relation.GetPropertyInfo();
            var info = mapper.RelatedPropertiesMappersIncludingInternalRelations.First(i => i.IsBoundTo(property));
            return Condition(info, label, cache, include);
        }

        /// <summary>
        /// An extra relation (e.g. the entries of one classification type), limited to the cached
        /// items that include accepts.
        /// </summary>
        public MultiSelectFilterConditionBase GetRelationConditionFromCache<TRelated>(IRuntimeItemPropertyMapperExtra<TRelated> extraMapper,
            Func<TRelated, string> label, IItemCache cache, Func<TRelated, bool> include = null)
            where TRelated : DbParametricItem, new()
        {
            var info = mapper.RelatedPropertiesMappersIncludingInternalRelations.First(i => ReferenceEquals(i.Mapper, extraMapper));
            return Condition(info, label, cache, include);
        }

        private static MultiSelectFilterConditionBase Condition<TRelated>(IPropertyMapperInfo info, Func<TRelated, string> label, IItemCache cache, Func<TRelated, bool> include)
            where TRelated : DbParametricItem, new()
        {
            // Each choice carries the related item's key, the value the relation's foreign key holds.
            var key = DbItemMapperManager.GetInstance<TRelated>().GetKeyAttributesForReload().First();
            return new RelationMultiSelectFilterCondition(info, () => cache.Items<TRelated>()
                .Where(item => include == null || include(item))
                .Select(item =>
                {
                    var value = item.GetValue(key);
                    return (IMultiSelectFilterValue)new MultiSelectFilterValue(value, label(item), value?.ToString() ?? string.Empty);
                })
                .ToList(), typeof(TRelated));
        }
    }
}
