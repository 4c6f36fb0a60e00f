/*
 * A quick search that is not bound to one entity type: the base is given null as the applicable
 * entity, and it offers Article, Occurrence, Product and System as optional types, each with an
 * empty label. Filters are read straight from the filter factory for whatever type is asked.
 * ConvertFromQuickSearch turns the search into an article-only filter set. Copy rebuilds an
 * equivalent quick search through the search factory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace Domain.Services.Filter
{
    using Infrastructure.ORM;
    using Infrastructure.ORM.Filter;

    public class ArticleQuickSearch : SearchBase, IQuickSearch
    {
        public ArticleQuickSearch(
            int id,
            FilterDefinition filterDefinition,
            IFilterFactory filterFactory,
            ISearchFactory searchFactory,
            bool modifiedDuringLoading = false)
            : base(id, null, filterDefinition, filterFactory, searchFactory, modifiedDuringLoading)
        {
        }

        /// <summary>
        /// Labels are empty strings here, unlike ArticleSearch, whose labels are localized.
        /// </summary>
        public override IEnumerable<EntityTypeWithName> OptionalEntityTypes
        {
            get
            {
                return new List<Type>
                {
                    typeof(Article),
                    typeof(Occurrence),
                    typeof(Product),
                    typeof(System)
                }.Select(t => new EntityTypeWithName(t, string.Empty));
            }
        }

        public override bool CanViewInEditor()
        {
            return false;
        }

        /// <summary>
        /// Requires FilterFactory to be a CompositeDbFilterFactory, or the cast throws
        /// InvalidCastException. Only sub-factories that are DbFilterFactory instances for Article
        /// are kept, so Occurrence, Product and System criteria are dropped.
        /// </summary>
        public IFilterFactory ConvertFromQuickSearch()
        {
            return new CompositeDbFilterFactory(
                ((CompositeDbFilterFactory)this.FilterFactory)
                    .SubFactories
                    .Where(sf => sf is DbFilterFactory && ((DbFilterFactory)sf).EntityType == typeof(Article))
                    .ToList(),
                false);
        }

        /// <summary>
        /// Copies the definition for the given user and the factory, then always asks for a quick
        /// search over Article.
        /// </summary>
        public override ISearch Copy(IUserInfo user)
        {
            var filterDefinition = this.CopyFilterDefinition(user);
            var filterFactory = this.FilterFactory.Copy();

            return this.SearchFactory.CreateQuickSearch(typeof(Article), filterDefinition, filterFactory, this.ModifiedDuringLoading);
        }

        public override DbFilter GetFilterFor(Type entityType)
        {
            return this.FilterFactory.GetFilterFor(entityType);
        }
    }
}
