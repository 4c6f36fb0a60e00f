/*
 * Search over articles that can also yield filters for occurrences and products. GetFilterFor
 * builds a filter for one of these three types. With a complex filter factory, only the search's
 * own entity type is served, directly from the factory. Otherwise the three per-type filters from
 * the factory are each restated in terms of the requested type and joined with And. Copy
 * duplicates the filter definition for a user and the filter factory, then builds a new search
 * through SearchFactory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Domain.Services.Filter;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;

namespace Torvoza.Galtenix.SYVARO.Filter
{
    public class ArticleSearch : Search
    {
        public ArticleSearch(int id, FilterDefinition filterDefinition, IFilterFactory filterFactory, bool modifiedDuringLoading = false)
            : base(id, typeof(Article), filterDefinition, filterFactory, modifiedDuringLoading)
        {
        }

        /// <summary>
        /// A new list is built on each access; GetFilterFor uses it to reject any other type.
        /// </summary>
        public override IEnumerable<Type> OptionalEntityTypes
        {
            get
            {
                return new List<Type>
                {
                    typeof(Article),
                    typeof(Occurrence),
                    typeof(Product)
                };
            }
        }

        public override ISearch Copy(IUser user)
        {
            var filterDefinitionCopy = CopyFilterDefinition(user);
            var filterFactoryCopy = FilterFactory.Copy();
            return SearchFactory.CreateSearch(ApplicableToEntity, filterDefinitionCopy, filterFactoryCopy, ModifiedDuringLoading);
        }

        public override DbFilter GetFilterFor(Type entityType)
        {
            if (!OptionalEntityTypes.Contains(entityType))
            {
                return null;
            }

            // Complex filters are not translated between types, so any type other than
            // ApplicableToEntity gets null.
            if (FilterFactory.IsComplexFilter)
            {
                if (ApplicableToEntity != entityType)
                {
                    return null;
                }
                return FilterFactory.GetFilterFor(entityType);
            }

            var articleFilter = FilterFactory.GetFilterFor(typeof(Article));
            var occurrenceFilter = FilterFactory.GetFilterFor(typeof(Occurrence));
            var productFilter = FilterFactory.GetFilterFor(typeof(Product));

            IList<DbFilter> filters = new List<DbFilter>();
            // Filters on the other two types are restated for the requested type. Conditions on
            // related occurrences and products use WhereExists, and the Article and Product
            // references held by occurrences and products are matched with In.
            if (entityType == typeof(Article))
            {
                if (articleFilter != null)
                {
                    filters.Add(articleFilter);
                }
                if (occurrenceFilter != null)
                {
                    filters.Add(
                        DbFilter.For<Article>(w => w.WhereExists<Occurrence>(occurrenceFilter))
                    );
                }
                if (productFilter != null)
                {
                    filters.Add(
                        DbFilter.For<Article>(w => w.WhereExists<Product>(productFilter))
                    );
                }
            }
            else if (entityType == typeof(Occurrence))
            {
                if (occurrenceFilter != null)
                {
                    filters.Add(occurrenceFilter);
                }
                if (articleFilter != null)
                {
                    filters.Add(
                        DbFilter.For<Occurrence>(w => w.Where(o => o.Article).In(articleFilter))
                    );
                }
                if (productFilter != null)
                {
                    filters.Add(
                        DbFilter.For<Occurrence>(w => w.Where(o => o.Product).In(productFilter))
                    );
                }
            }
            else if (entityType == typeof(Product))
            {
                if (productFilter != null)
                {
                    filters.Add(productFilter);
                }
                if (articleFilter != null)
                {
                    filters.Add(
                        DbFilter.For<Product>(w => w.Where(p => p.Article).In(articleFilter))
                    );
                }
                if (occurrenceFilter != null)
                {
                    filters.Add(
                        DbFilter.For<Product>(w => w.WhereExists<Occurrence>(occurrenceFilter))
                    );
                }
            }

            // If none of the three types has a filter, the result is null. Otherwise the filters
            // are folded left to right. For example, for Occurrence with article and occurrence
            // filters set and no product filter, the result is occurrenceFilter.And(the Article In
            // articleFilter condition).
            if (filters.Empty())
            {
                return null;
            }
            var resultFilter = filters.First();
            if (filters.Count == 1)
            {
                return resultFilter;
            }
            for (var i = 1; i < filters.Count; i++)
            {
                resultFilter = resultFilter.And(filters[i]);
            }
            return resultFilter;
        }
    }
}
