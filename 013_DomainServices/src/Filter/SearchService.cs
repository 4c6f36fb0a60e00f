using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Domain.Services.Filter.Serialization;
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Domain.Services.Filter
{
    /// <summary>
    /// Loads stored filter definitions and turns each one into a search, putting placeholders in
    /// place of any that cannot be read.
    /// </summary>
    internal sealed class SearchService : ISearchService
    {
        private readonly IItemPropertyMapperFactory mapperFactory;
        private readonly IFilterDefinitionService filterService;
        private readonly ISearchFactory searchFactory;

        public SearchService(IFilterDefinitionService filterService, ISearchFactory searchFactory,
            IItemPropertyMapperFactory mapperFactory)
        {
            this.filterService = filterService;
            this.searchFactory = searchFactory;
            this.mapperFactory = mapperFactory;
        }

        public IList<ISearch> GetAllSearches(Type entityType, IUserPermission userPermission)
        {
            IList<FilterDefinition> filters = filterService.GetAllFilters(entityType);

            // Empty store: returns an empty list, not null.
            if (!filters.Any()) return new List<ISearch>();

            List<ISearch> searches = new List<ISearch>();
            foreach (FilterDefinition filterDefinition in filters)
            {
                // Each definition is parsed on its own, so one broken definition does not stop the
                // others from loading.
                try
                {
                    IFilterFactory factory =
                        SerializedFilter.FromString(filterDefinition.Definition).ToFactory(mapperFactory);
                    ISearch search = searchFactory.CreateSearch(filterDefinition.EntityType, filterDefinition, factory);
                    searches.Add(search);
                }
                catch (SerializationException)
                {
                    IFilterFactory factory = null;
                    // The placeholder's factory depends on the caller's rights: room rights win,
                    // then equipment rights. Without either, the broken definition is left out of
                    // the list.
                    if (userPermission.RoomRights.HasReadPermission()) factory = CreateDummyRoomFilterFactory();
                    else if (userPermission.EquipmentRights.HasReadPermission())
                        factory = CreateDummyArticleFilterFactory();

                    if (factory != null)
                    {
                        // Changes the name on the stored definition object itself, so saving it
                        // later would keep the error prefix.
                        filterDefinition.Name = "[" + Language.GetLang("LANG_ERROR_SHORT") + "] " +
                                                filterDefinition.Name;

                        // modifiedDuringLoading is true so the search shows it was replaced during
                        // loading.
                        var parseError = searchFactory.CreateSearch(filterDefinition.EntityType, filterDefinition,
                            factory, true);
                        searches.Add(parseError);
                    }
                }
            }

            return searches;
        }

        public bool SaveFilter(FilterDefinition definition)
        {
            return this.filterService.SaveFilter(definition);
        }

        public bool DeleteFilter(FilterDefinition definition)
        {
            return this.filterService.DeleteFilter(definition);
        }

        /// <summary>
        /// Placeholder factory: a single Article Number condition with a fixed value, in an Or
        /// group.
        /// </summary>
        private IFilterFactory CreateDummyArticleFilterFactory()
        {
            var numberPropertyMapper = mapperFactory.Get<Article>();
            var builder = new FilterFactoryBuilder();

            return
                new CompositeDbFilterFactory(
                    new List<IFilterFactory> {builder.CreateDbFilterFactory<Article>(numberPropertyMapper.GetProperty(a => a.Number), "galteNix")}, false);
        }

        /// <summary>
        /// Room version of the placeholder, filtering on RoomFunctionNumber.
        /// </summary>
        private IFilterFactory CreateDummyRoomFilterFactory()
        {
            var numberPropertyMapper = mapperFactory.Get<Room>();
            var builder = new FilterFactoryBuilder();

            return
                new CompositeDbFilterFactory(
                    new List<IFilterFactory> { builder.CreateDbFilterFactory<Room>(numberPropertyMapper.GetProperty(a => a.RoomFunctionNumber), "galteNix") }, false);
        }
    }
}
