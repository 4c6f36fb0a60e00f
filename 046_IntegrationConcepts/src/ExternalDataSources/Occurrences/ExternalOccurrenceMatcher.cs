/*
 * Matches occurrences between the internal model and an external data source, working either from
 * linked articles or from linked rooms. For each linked pair it loads the internal occurrences
 * from the occurrence service and the external occurrences from the provider. It then gathers
 * candidate internal counterparts (rooms or articles) from two places: a database query keyed on
 * the external elements, and the existing internal occurrences. The room or article matcher pairs
 * these candidates, and the match factory turns everything into results. Results from all pairs
 * are collected into one list in input order.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Domain;
using Domain.Services;
using Integration.Concepts.ExternalDataSources.Articles;
using Integration.Concepts.ExternalDataSources.MatchResult;
using Integration.Concepts.ExternalDataSources.MatchResult.ResultTypes;
using Integration.Concepts.ExternalDataSources.Rooms;

namespace Integration.Concepts.ExternalDataSources.Occurrences
{
    internal sealed class ExternalOccurrenceMatcher : IExternalOccurrenceMatcher
    {
        private readonly IArticleOccurrenceService occurrenceService;
        private readonly IDbItemBuilderFactory dbItemMapperBuilderFactory;
        private readonly RoomsMatchFilterStore roomsMatchFilterStore;
        private readonly ArticlesMatchFilterStore articlesMatchFilterStore;
        private readonly ExternalRoomMatcher externalRoomMatcher;
        /// <summary>
        /// Project whose occurrences are queried on every call.
        /// </summary>
        private readonly IProject project;
        private readonly ExternalArticleMatcher externalArticleMatcher;
        private readonly IOccurrenceMatchFactory matchFactory;
        private readonly IExternalOccurrenceProvider externalOccurrenceProvider;
        /// <summary>
        /// Supplies the configured key attribute definition used both to load articles and to build
        /// their lookup.
        /// </summary>
        private readonly IIfcConfigurationProvider configurationProvider;

        public ExternalOccurrenceMatcher(IProject project, IArticleOccurrenceService occurrenceService, IDbItemBuilderFactory dbItemMapperBuilderFactory, RoomsMatchFilterStore roomsMatchFilterStore, ArticlesMatchFilterStore articlesMatchFilterStore,
            ExternalRoomMatcher externalRoomMatcher, ExternalArticleMatcher externalArticleMatcher, IOccurrenceMatchFactory matchFactory, IExternalOccurrenceProvider externalOccurrenceProvider, IIfcConfigurationProvider configurationProvider)
        {
            this.project = project;
            this.externalArticleMatcher = externalArticleMatcher;
            this.occurrenceService = occurrenceService;
            this.dbItemMapperBuilderFactory = dbItemMapperBuilderFactory;
            this.roomsMatchFilterStore = roomsMatchFilterStore;
            this.articlesMatchFilterStore = articlesMatchFilterStore;
            this.externalRoomMatcher = externalRoomMatcher;
            this.matchFactory = matchFactory;
            this.externalOccurrenceProvider = externalOccurrenceProvider;
            this.configurationProvider = configurationProvider;
        }

        /// <summary>
        /// Article-driven matching: one batch of occurrence matches per linked article,
        /// concatenated. Throws when linkedArticles is null or empty; a null
        /// articleAttributeDefinitions fails at ToList.
        /// </summary>
        public IEnumerable<IOccurrenceMatchResult> GetMatchedOccurrences(IEnumerable<ILinkedItem<IExternalArticle, Article>> linkedArticles, IEnumerable<IAttributeDefinition> articleAttributeDefinitions)
        {
            linkedArticles.ThrowIfNullOrEmpty(nameof(linkedArticles));

            var articlesInModel = linkedArticles.AsList();
            var results = new List<IOccurrenceMatchResult>();
            var articleAttributes = articleAttributeDefinitions.ToList();
            var linkedArticlesCopy = articlesInModel.ToList();
            foreach (var linkedExternalArticle in linkedArticlesCopy)
            {
                // Internal occurrences of this single article, each with its room loaded, so their
                // rooms can join the candidate set below.
                var occurrences = occurrenceService.GetOccurrencesWithRoomFor(project,
                        new List<Article> { linkedExternalArticle.GaltenixItem }, articleAttributes)
                    .AsList();

                var externalOccurrencesWithRoomAssociated = externalOccurrenceProvider.GetOccurrences(linkedExternalArticle.ExternalElement).AsList();
                // Only rooms actually referenced by external occurrences are matched, with nulls
                // and repeats removed.
                var externalRooms = externalOccurrencesWithRoomAssociated.GetNonNullDistinctRooms().AsList();

                // Candidates are the rooms found by key from the external rooms plus the rooms
                // already holding an internal occurrence of the article. A room that has the
                // article internally but no external counterpart still takes part in matching.
                var galtenixRooms = GetMatchingGaltenixRooms(externalRooms, articleAttributes).AsList()
                                                          .Union(occurrences.Where(o => o.Room != null).Select(o=>o.Room))
                                                          .Distinct();
                var roomMatches = externalRoomMatcher.GetMatches(galtenixRooms, externalRooms);
                // The factory needs a room match set, so a null result is turned into an exception
                // here rather than passed on.
                roomMatches.ThrowIfNull(nameof(roomMatches));
                
                results.AddRange(matchFactory.CreateOccurrenceMatches(linkedExternalArticle.GaltenixItem, linkedExternalArticle.ExternalElement, roomMatches, occurrences, externalOccurrencesWithRoomAssociated));
            }
            return results;
        }

        /// <summary>
        /// Room-driven counterpart of the method above: one batch per linked room, pairing articles
        /// instead of rooms.
        /// </summary>
        public IEnumerable<IOccurrenceMatchResult> GetMatchedOccurrences(IEnumerable<ILinkedItem<IExternalRoom, Room>> linkedRooms, IEnumerable<IAttributeDefinition> articleAttributeDefinitions)
        {
            linkedRooms.ThrowIfNullOrEmpty(nameof(linkedRooms));

            var roomsInModel = linkedRooms.AsList();
            var results = new List<IOccurrenceMatchResult>();

            // The configured article key attribute is added to the requested definitions, and
            // Union skips it if it is already present. Both the occurrence query and the article
            // lookup then load the key that the matcher pairs on.
            var keyAttributeDefinition = configurationProvider.GetArticleConfiguration().Configuration.KeyAttributeDefinition.GaltenixAttributeDefinition;
            var attributeDefinitions = articleAttributeDefinitions.Union(new[] { keyAttributeDefinition }).AsList();
            var linkedRoomsCopy = roomsInModel.ToList();
            foreach (var linkedRoom in linkedRoomsCopy)
            {
                var occurrences = occurrenceService.GetOccurrencesWithArticleFor(project,
                        new List<Room> { linkedRoom.GaltenixItem }, attributeDefinitions)
                                                   .AsList();

                var externalOccurrencesWithRoomAssociated = externalOccurrenceProvider.GetOccurrences(linkedRoom.ExternalElement).AsList();
                var externalArticles = externalOccurrencesWithRoomAssociated.Select(x => x.Article).AsList();
                var galtenixArticles = occurrences.Select(x => x.Article);
                // Candidates are the articles found by key from the external articles plus the
                // articles already placed in this room internally.
                var matchingGaltenixArticles = GetMatchingGaltenixArticles(externalArticles, attributeDefinitions).Union(galtenixArticles);
                var articleMatches = externalArticleMatcher.GetMatches(matchingGaltenixArticles, externalArticles);
                var matches = matchFactory.CreateOccurrenceMatches(linkedRoom.GaltenixItem, linkedRoom.ExternalElement, articleMatches, occurrences, externalOccurrencesWithRoomAssociated);
                results.AddRange(matches);
            }
            return results;
        }

        /// <summary>
        /// Returns an empty list without touching the database when there are no external rooms.
        /// RoomsMatchFilterStore throws on an empty set, so this guard is needed.
        /// </summary>
        private IEnumerable<Room> GetMatchingGaltenixRooms(IEnumerable<IExternalRoom> roomsInModel, IEnumerable<IAttributeDefinition> roomAttributeDefinitions)
        {
            var rooms = roomsInModel.AsList();
            if (!rooms.Any())
            {
                return new List<Room>();
            }
            DbItemBuilder<Room> mapper = dbItemMapperBuilderFactory.Get<Room>();
            // Each definition may expand into several database attributes; together they are the
            // columns loaded for each room.
            var attributeBuilders = new List<AttributeDefinition>(roomAttributeDefinitions.SelectMany(rad => rad.ToDbAttributes()));
            var matchingGaltenixRoomsFilter = roomsMatchFilterStore.GetMatchingGaltenixRoomsFilter(rooms);
            return mapper.GetItems(attributeBuilders, matchingGaltenixRoomsFilter);
        }

        /// <summary>
        /// Same pattern as the room lookup, except that the key attribute definition is always
        /// appended to the loaded columns.
        /// </summary>
        private IEnumerable<Article> GetMatchingGaltenixArticles(IEnumerable<IExternalArticle> articlesInModel, IEnumerable<IAttributeDefinition> articleAttributeDefinitions)
        {
            var articles = articlesInModel.AsList();
            if (!articles.Any())
            {
                return new List<Article>();
            }
            DbItemBuilder<Article> mapper = dbItemMapperBuilderFactory.Get<Article>();
            var keyDefinition = configurationProvider.GetArticleConfiguration().Configuration.KeyAttributeDefinition.GaltenixAttributeDefinition as DbAttributeDefinition;
            // The key column is loaded alongside the requested ones so that returned articles can
            // be compared by key.
            var attributeBuilders = new List<DbAttributeDefinition>(articleAttributeDefinitions.SelectMany(ad => ad.ToDbAttributes())) { keyDefinition };

            // The filter restricts the query to internal articles corresponding to the given
            // external ones.
            var matchingGaltenixArticlesFilter = articlesMatchFilterStore.GetMatchingGaltenixArticlesFilter(articles);
            return mapper.GetItems(attributeBuilders, matchingGaltenixArticlesFilter);
        }
    }
}
