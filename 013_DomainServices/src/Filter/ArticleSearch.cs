/*
 * A search bound to Article that can also carry filters on Occurrence and Product. GetFilterFor
 * builds the filter for any one of these three types. It takes that type's own filter from the
 * factory and turns the other two into relational conditions: EXISTS subqueries, or an In on the
 * reference property. The conditions are then folded with And or Or depending on the composite
 * factory's group mode. Copy keeps the article binding by passing ApplicableToEntity back to the
 * search factory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace Domain.Services.Filter
{
    using Infrastructure.Extensions;
    using Infrastructure.ORM;
    using Infrastructure.ORM.Filter;
    using Languages;

    public class ArticleSearch : SearchBase
    {
        public ArticleSearch(
            int id,
            FilterDefinition filterDefinition,
            IFilterFactory filterFactory,
            ISearchFactory searchFactory,
            bool modifiedDuringLoading = false)
            : base(id, typeof(Article), filterDefinition, filterFactory, searchFactory, modifiedDuringLoading)
        {
        }

        /// <summary>
        /// This list also acts as the whitelist in GetFilterFor, so adding a type here without a
        /// branch below makes its filter null.
        /// </summary>
        public override IEnumerable<EntityTypeWithName> OptionalEntityTypes
        {
            get
            {
                return new List<EntityTypeWithName>
                {
                    new EntityTypeWithName(typeof(Article), Language.GetLang("LANG_MORE_OPTIONS")),
                    new EntityTypeWithName(typeof(Occurrence), Language.GetLang("LANG_HAS_OCCURRENCES_WHERE")),
                    new EntityTypeWithName(typeof(Product), Language.GetLang("LANG_HAS_PRODUCTS_WHERE"))
                };
            }
        }

        public override ISearch Copy(IUserInfo user)
        {
            var filterDefinition = this.CopyFilterDefinition(user);
            var filterFactory = this.FilterFactory.Copy();

            return this.SearchFactory.CreateSearch(this.ApplicableToEntity, filterDefinition, filterFactory, this.ModifiedDuringLoading);
        }

        public override DbFilter GetFilterFor(Type entityType)
        {
            // A type outside the three optional ones, for example System, gets no filter at all.
            if (!this.OptionalEntityTypes
                .Select(at => at.EntityType)
                .Contains(entityType))
            {
                return null;
            }

            // Each of these may be null when the user set no criteria for that type. Every branch
            // below adds only the non-null ones.
            var articleFilter = this.FilterFactory.GetFilterFor(typeof(Article));
            var occurrenceFilter = this.FilterFactory.GetFilterFor(typeof(Occurrence));
            var productFilter = this.FilterFactory.GetFilterFor(typeof(Product));
            IList<DbFilter> conditions = new List<DbFilter>();

            // For articles, the occurrence and product criteria become EXISTS conditions, so an
            // article matches when some related occurrence or product matches.
            if (entityType == typeof(Article))
            {
                if (articleFilter != null)
                {
                    conditions.Add(articleFilter);
                }

                if (occurrenceFilter != null)
                {
                    conditions.Add(
                        DbFilter.For<Article>(w => w
                            .WhereExists<Occurrence>(occurrenceFilter)));
                }

                if (productFilter != null)
                {
                    conditions.Add(
                        DbFilter.For<Article>(w => w
                            .WhereExists<Product>(productFilter)));
                }
            }
            else if (entityType == typeof(Occurrence))
            {
                if (occurrenceFilter != null)
                {
                    conditions.Add(occurrenceFilter);
                }

                // Occurrences are limited to those whose Article, or Product below, is in the set
                // chosen by the other filter.
                if (articleFilter != null)
                {
                    conditions.Add(
                        DbFilter.For<Occurrence>(w => w
                            .Where(o => o.Article).In(articleFilter)));
                }

                if (productFilter != null)
                {
                    conditions.Add(
                        DbFilter.For<Occurrence>(w => w
                            .Where(o => o.Product).In(productFilter)));
                }
            }
            else if (entityType == typeof(Product))
            {
                if (productFilter != null)
                {
                    conditions.Add(productFilter);
                }

                // Articles restrict products through the Article reference. Occurrences restrict
                // them through an EXISTS subquery.
                if (articleFilter != null)
                {
                    conditions.Add(
                        DbFilter.For<Product>(w => w
                            .Where(p => p.Article).In(articleFilter)));
                }

                if (occurrenceFilter != null)
                {
                    conditions.Add(
                        DbFilter.For<Product>(w => w
                            .WhereExists<Occurrence>(occurrenceFilter)));
                }
            }

            // With no criteria on any of the three types, null is returned rather than an empty
            // filter.
            if (conditions.Empty())
            {
                return null;
            }

            var result = conditions.First();

            if (conditions.Count == 1)
            {
                return result;
            }

            // The fold is left-associative. For example, conditions [A, B, C] with IsAndGroup
            // false give (A Or B) Or C. A factory that is not composite always joins with And.
            for (int i = 1; i < conditions.Count; ++i)
            {
                var compositeFilterFactory = this.FilterFactory as CompositeDbFilterFactory;
                if (compositeFilterFactory != null)
                {
                    result = compositeFilterFactory.IsAndGroup ? result.And(conditions[i]) : result.Or(conditions[i]);
                }
                else
                {
                    result = result.And(conditions[i]);
                }
            }

            return result;
        }
    }
}
