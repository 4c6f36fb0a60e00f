/*
 * Builds article filter conditions from occurrence data through the occurrence mapper. The first
 * is a relation condition on responsibility, followed by one relation condition for each
 * qualifying classification type. Every condition takes its values from the item cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;

namespace Domain.Services.FilterConditions.Providers
{
    /// <seealso cref="FilterGroupProviderBase{TEntity}" />
    /// <seealso cref="IPerspectiveFilterGroupProvider" />
    public class SystemPerspectiveArticleFilterGroupProvider : FilterGroupProviderBase<Article>, IPerspectiveFilterGroupProvider
    {
        private readonly IItemCache cache;

        private readonly IItemPropertyMapper<Occurrence> occMapper;

        public SystemPerspectiveArticleFilterGroupProvider( IItemCache cache, IItemPropertyMapper<Occurrence> occMapper )
        {
            this.cache = cache;
            this.occMapper = occMapper;
        }

        protected override IEnumerable<IFilterCondition> Populate()
        {
            var builder = new FilterConditionProviderHelper<Occurrence>( occMapper );

            MultiSelectFilterConditionBase relationCondition = builder.GetRelationConditionFromCache( a => a.Responsibility, r => r.CodeAndName, cache )
                .AllowEmptyValue();

            // A type qualifies if it is a number-giving system classification that is not an item
            // classification, or if it is an occurrence classification; a non-number-giving system
            // type is excluded unless it is also an occurrence classification.
            var classifications = cache.Items<ClassificationType>()
                .Where( t => ( t.IsSystemClassification && !t.IsItemClassification && t.IsNumberGiving )
                             || t.IsOccurrenceClassification )
                .Select( classificationType =>
                    builder.GetRelationConditionFromCache( occMapper.GetExtraRelatedMapper<ClassificationEntry>( classificationType.Id ), entry => entry.CodeAndName, cache,
                            entry => entry.ClassificationType.Equals( classificationType ) )
                        .AllowEmptyValue() );
            // Union keeps responsibility first and drops duplicates by default equality; the
            // Where, Select and Union are deferred, so classification conditions are built when
            // the result is enumerated, not when Populate returns.
            return new List<IFilterCondition>
            {
                relationCondition
            }.Union( classifications );
        }
    }
}
