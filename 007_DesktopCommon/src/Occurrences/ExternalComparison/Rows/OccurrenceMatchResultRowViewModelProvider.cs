/*
 * Produces the rows of the external comparison grid for two perspectives, Articles and Rooms, each
 * fed from three sources. Linked pairs of external and database items go through the external
 * occurrence matcher and become match rows. External items with no link go through the external
 * occurrence provider, and its instance groups become model-only rows. Database articles or rooms
 * go through the article occurrence service and become database-only rows. Each method only
 * fetches and maps, leaves the status choice to the row factory, and returns a fully built list
 * rather than a lazy sequence.
 */
using System.Collections.Generic;
using Desktop.Common.Occurrences.ExternalComparison.Rows.RowImplementations;
using Desktop.Common.Perspective;
using Domain;
using Domain.Services;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Integration.Concepts;
using Integration.Concepts.ExternalDataSources.Articles;
using Integration.Concepts.ExternalDataSources.Occurrences;
using Integration.Concepts.ExternalDataSources.Rooms;

namespace Desktop.Common.Occurrences.ExternalComparison.Rows
{
    public class OccurrenceMatchResultRowViewModelProvider : IOccurrenceMatchResultRowViewModelProvider
    {
        /// <summary>
        /// Passed only to the article occurrence service to scope its database queries; the matcher
        /// and external provider calls do not use it.
        /// </summary>
        private readonly IProject project;
        private readonly IExternalOccurrenceMatcher externalOccurrenceMatcher;
        private readonly IOccurrenceMatchResultRowViewModelFactory rowViewModelFactory;
        private readonly IExternalOccurrenceProvider externalOccurrenceProvider;
        private readonly IArticleOccurrenceService articleOccurrenceService;

        public OccurrenceMatchResultRowViewModelProvider(IProject project,
                                                         IExternalOccurrenceMatcher externalOccurrenceMatcher,
                                                         IOccurrenceMatchResultRowViewModelFactory rowViewModelFactory,
                                                         IExternalOccurrenceProvider externalOccurrenceProvider,
                                                         IArticleOccurrenceService articleOccurrenceService)
        {
            this.project = project;
            this.externalOccurrenceMatcher = externalOccurrenceMatcher;
            this.rowViewModelFactory = rowViewModelFactory;
            this.externalOccurrenceProvider = externalOccurrenceProvider;
            this.articleOccurrenceService = articleOccurrenceService;
        }


        /// <summary>
        /// Articles perspective for linked items: every result is built with ModuleType.Articles so
        /// the row knows which side to show.
        /// </summary>
        public IEnumerable<BaseRowViewModel> GetRowViewModelsForLinkedItems(IEnumerable<ILinkedItem<IExternalArticle, Article>> selectedLinkedItems,
                                                                            IEnumerable<IAttributeDefinition> attributeDefinitions)
        {
            selectedLinkedItems.ThrowIfNull("selectedLinkedItems");

            var linkedArticles = selectedLinkedItems.AsList();

            var result = new List<BaseRowViewModel>();
            // Produces one row per match result, in the matcher's order; the attribute definitions
            // go to the matcher only and never reach the factory.
            foreach (var matchResult in externalOccurrenceMatcher.GetMatchedOccurrences(linkedArticles, attributeDefinitions))
            {
                result.Add(rowViewModelFactory.CreateForPerspective(matchResult, ModuleType.Articles));
            }

            return result;
        }

        /// <summary>
        /// External articles have no database link, so their instances are fetched directly and
        /// every group becomes a model-only row with status code 3.
        /// </summary>
        public IEnumerable<BaseRowViewModel> GetRowViewModelsForUnlinkedItems(IEnumerable<IExternalArticle> externalArticles)
        {
            externalArticles.ThrowIfNull("externalArticles");

            var unlinkedArticles = externalArticles.AsList();

            var result = new List<BaseRowViewModel>();
            // Each external article can yield several instance groups, and the nested loop
            // flattens them into one list; an empty input makes no provider calls and returns an
            // empty list.
            foreach (var unlinkedExternalArticleGroup in unlinkedArticles)
            {
                var unlinkedInstances = externalOccurrenceProvider.GetOccurrences(unlinkedExternalArticleGroup);

                foreach (var instanceGroup in unlinkedInstances)
                {
                    result.Add(rowViewModelFactory.CreateForPerspective(instanceGroup, ModuleType.Articles));
                }
            }

            return result;
        }

        /// <summary>
        /// Rows for database occurrences of the given articles that have a room. Every one is built
        /// with the GaltenixOnly status.
        /// </summary>
        public IEnumerable<BaseRowViewModel> GetRowViewModelsForArticles(IEnumerable<Article> articles, IEnumerable<IAttributeDefinition> attributeDefinitions)
        {
            articles.ThrowIfNull("articles");

            var articleList = articles.AsList();

            // These occurrences are not checked against the model here, so the factory gives each
            // one code 5 or 11, depending on its article's flag.
            var galtenixOnlyOccurrences = articleOccurrenceService.GetOccurrencesWithRoomFor(project, articleList, attributeDefinitions);

            var result = new List<BaseRowViewModel>();

            foreach (var occurrence in galtenixOnlyOccurrences)
            {
                result.Add(rowViewModelFactory.CreateForPerspective(occurrence, ModuleType.Articles));
            }

            return result;
        }

        /// <summary>
        /// Rooms perspective counterpart of GetRowViewModelsForLinkedItems; the definitions passed
        /// are article attribute definitions, because rows in this perspective show articles.
        /// </summary>
        public IEnumerable<BaseRowViewModel> GetRowViewModelsForLinkedRooms(IEnumerable<ILinkedItem<IExternalRoom, Room>> selectedLinkedRooms,
                                                                            IEnumerable<IAttributeDefinition> articleAttributeDefinitions)
        {
            selectedLinkedRooms.ThrowIfNull("selectedLinkedRooms");

            var linkedRooms = selectedLinkedRooms.AsList();

            var result = new List<BaseRowViewModel>();
            foreach (var matchResult in externalOccurrenceMatcher.GetMatchedOccurrences(linkedRooms, articleAttributeDefinitions))
            {
                result.Add(rowViewModelFactory.CreateForPerspective(matchResult, ModuleType.Rooms));
            }

            return result;
        }

        /// <summary>
        /// Same flattening as for unlinked articles, but the groups of each external room become
        /// rows in the Rooms perspective.
        /// </summary>
        public IEnumerable<BaseRowViewModel> GetRowViewModelsForUnlinkedRooms(IEnumerable<IExternalRoom> externalRooms)
        {
            externalRooms.ThrowIfNull("externalRooms");

            var unlinkedRooms = externalRooms.AsList();

            var result = new List<BaseRowViewModel>();
            foreach (var unlinkedRoomGroup in unlinkedRooms)
            {
                var unlinkedInstances = externalOccurrenceProvider.GetOccurrences(unlinkedRoomGroup);

                foreach (var instanceGroup in unlinkedInstances)
                {
                    result.Add(rowViewModelFactory.CreateForPerspective(instanceGroup, ModuleType.Rooms));
                }
            }

            return result;
        }

        /// <summary>
        /// Rows for database occurrences in the given rooms, built with the GaltenixOnly status and
        /// the Rooms perspective.
        /// </summary>
        public IEnumerable<BaseRowViewModel> GetRowViewModelsForRooms(IEnumerable<Room> rooms, IEnumerable<IAttributeDefinition> attributeDefinitions)
        {
            rooms.ThrowIfNull("rooms");

            var roomList = rooms.AsList();

            // Calls GetOccurrencesFor, not the with-room variant that the article method uses.
            var galtenixOnlyOccurrences = articleOccurrenceService.GetOccurrencesFor(project, roomList, attributeDefinitions);

            var result = new List<BaseRowViewModel>();

            foreach (var occurrence in galtenixOnlyOccurrences)
            {
                result.Add(rowViewModelFactory.CreateForPerspective(occurrence, ModuleType.Rooms));
            }

            return result;
        }
    }
}
