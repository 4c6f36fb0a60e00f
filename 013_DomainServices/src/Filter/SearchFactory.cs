/*
 * Creates search objects by mapping an entity type to the matching search class, in quick, full
 * and identity variants. Every created search draws its id from one static counter shared by all
 * factory instances. Each search also receives this factory, so its Copy can come back here. Quick
 * searches exist for six entity types, full searches for four and identity searches for three; a
 * type outside a method's cases goes to its CaseDefaultFail branch.
 */
using System;
using System.Threading;
using Infrastructure.Helpers;
using Infrastructure.ORM.Property.Mapper;

namespace Domain.Services.Filter
{
    public class SearchFactory : ISearchFactory
    {
        /// <summary>
        /// Static, so ids are unique across all SearchFactory instances in the process.
        /// Interlocked.Increment returns the incremented value, so the first search gets id 2.
        /// </summary>
        private static int searchIdCounter = 1;
        private readonly IItemPropertyMapperFactory itemPropertyMapperFactory;

        public SearchFactory(IItemPropertyMapperFactory itemPropertyMapperFactory)
        {
            this.itemPropertyMapperFactory = itemPropertyMapperFactory;
        }

        public ISearch CreateQuickSearch(Type applicableToEntity, FilterDefinition filterDefinition,
            IFilterFactory filterFactory, bool modifiedDuringLoading = false)
        {
            // The FilterDefinition and filter factory passed in are handed on as they are. The
            // Copy methods clone them before calling here. The string given to Switch names this
            // method for the default branch.
            return new SimpleTypeSwitch<ISearch>()
                .Case<Article>(
                    () => new ArticleQuickSearch(Interlocked.Increment(ref searchIdCounter), filterDefinition,
                        filterFactory, this, modifiedDuringLoading))
                .Case<RoomTemplate>(
                    () => new RoomTemplateQuickSearch(Interlocked.Increment(ref searchIdCounter), filterDefinition,
                        filterFactory, this, modifiedDuringLoading))
                .Case<Room>(
                    () => new RoomQuickSearch(Interlocked.Increment(ref searchIdCounter), filterDefinition, filterFactory,
                        this, modifiedDuringLoading))
                .Case<System>(
                    () => new SystemQuickSearch(Interlocked.Increment(ref searchIdCounter), filterDefinition,
                        filterFactory, this, modifiedDuringLoading))
                .Case<Product>(
                    () => new ProductQuickSearch(Interlocked.Increment(ref searchIdCounter), filterDefinition,
                        filterFactory, this, modifiedDuringLoading))
                .Case<Occurrence>(
                    () => new OccurrenceQuickSearch(Interlocked.Increment(ref searchIdCounter), filterDefinition,
                        filterFactory, this, modifiedDuringLoading))
                .CaseDefaultFail()
                .Switch(applicableToEntity, "CreateQuickSearch");
        }

        /// <summary>
        /// Only Article, RoomTemplate, Room and Occurrence have full searches here. System and
        /// Product reach the default branch, although CreateQuickSearch serves them.
        /// </summary>
        public ISearch CreateSearch(Type applicableToEntity, FilterDefinition filterDefinition,
            IFilterFactory filterFactory, bool modifiedDuringLoading = false)
        {
            return new SimpleTypeSwitch<ISearch>()
                .Case<Article>(
                    () => new ArticleSearch(Interlocked.Increment(ref searchIdCounter), filterDefinition, filterFactory,
                        this, modifiedDuringLoading))
                .Case<RoomTemplate>(
                    () => new RoomTemplateSearch(Interlocked.Increment(ref searchIdCounter), filterDefinition,
                        filterFactory, this, modifiedDuringLoading))
                .Case<Room>(
                    () => new RoomSearch(Interlocked.Increment(ref searchIdCounter), filterDefinition, filterFactory,
                        this, modifiedDuringLoading))
                .Case<Occurrence>(
                    () => new OccurrenceSearch(Interlocked.Increment(ref searchIdCounter), filterDefinition, filterFactory,
                        this, modifiedDuringLoading))
                .CaseDefaultFail()
                .Switch(applicableToEntity, "CreateSearch");
        }

        /// <summary>
        /// Builds the filter factory from entityId instead of taking one, so an identity search
        /// selects one entity by its id. SystemIdentitySearch takes the search factory before the
        /// filter factory, unlike the other two constructors. No ModifiedDuringLoading value is
        /// passed for any case.
        /// </summary>
        public ISearch CreateIdentitySearch(Type applicableToEntity, FilterDefinition filterDefinition, int entityId)
        {
            return new SimpleTypeSwitch<ISearch>()
                .Case<Occurrence>(
                    () =>
                        new OccurrenceIdentitySearch(Interlocked.Increment(ref searchIdCounter), filterDefinition,
                            new OccurrenceIdentitySearchFilterFactoryFactory(itemPropertyMapperFactory)
                                .GetFilterFactoryFor(entityId), this, entityId))
                .Case<Product>(
                    () =>
                        new ProductIdentitySearch(Interlocked.Increment(ref searchIdCounter), filterDefinition,
                            new ProductIdentitySearchFilterFactoryFactory(itemPropertyMapperFactory)
                                .CreateFilterFactory(entityId), this, entityId))
                .Case<System>(
                    () =>
                        new SystemIdentitySearch(Interlocked.Increment(ref searchIdCounter), filterDefinition, this,
                            new SystemIdentitySearchFilterFactoryFactory(itemPropertyMapperFactory)
                                .GetFilterFactoryFor(entityId), entityId))
                .CaseDefaultFail()
                .Switch(applicableToEntity, "CreateIdentitySearch");
        }
    }
}
