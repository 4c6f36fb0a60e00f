/*
 * Resolves a URI item segment to an Occurrence and turns it into queued UI actions. FetchObjects
 * builds a database filter from the identifier type and value and reads matches through the
 * occurrence mapper builder. CreateSearchAndSelectAction takes the first match and hands the
 * search and selection of its owning item to the handler registered for CurrentPerspectiveType. It
 * then queues the derived class's pane display. CurrentPerspectiveType must already be set, which
 * UriHandlerMapper.GetHandlerForType does when it returns this handler for a perspective.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.MainViews;
using Domain;
using Domain.Services.Filter;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Multithreading;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Desktop.Common.Uri
{
    public abstract class OccurrenceUriHandler : UriHandlerBase<Occurrence>
    {
        private readonly OccurrenceMapperBuilder builder;
        private readonly Func<UriHandlerMapper> handlerMapper;
        private readonly OccurrenceMapper occurrenceMapper;

        protected OccurrenceUriHandler(Func<Mediator> mediator, OccurrenceMapperBuilder builder,
            Func<UriHandlerMapper> handlerMapper, OccurrenceMapper occurrenceMapper, ISearchFactory searchFactory,
            Func<IPerspectiveModule> mainView)
            : base(mediator, searchFactory)
        {
            this.builder = builder;
            this.handlerMapper = handlerMapper;
            this.occurrenceMapper = occurrenceMapper;
            MainView = mainView;
        }

        protected Func<IPerspectiveModule> MainView { get; }

        /// <summary>
        /// Empty, so UriActivationHandler never consumes a post-search segment after an occurrence
        /// item.
        /// </summary>
        public override string[] ValidPostSearchActions { get; } = new string[] { };
        public override HashSet<string> AllowedSearchColumns { get; } = new HashSet<string>();

        public override bool CreateSearchAndSelectAction(string identifierType, string identifier,
            UriActivationScope uriScope, bool performSearch = true)
        {
            var occurrence = FetchObjects(identifierType, identifier).FirstOrDefault();
            if (occurrence == null)
            {
                return false;
            }
            
            // The main handler of the current perspective performs the actual search; under Rooms,
            // for example, the mapper returns its room handler, which receives "id" and the number
            // from GetOccurrenceSearchId.
            var viewTypeForOccurrences = handlerMapper().GetUriHandlerForPerspective(CurrentPerspectiveType);
            if (!viewTypeForOccurrences.CreateSearchAndSelectAction(Id, GetOccurrenceSearchId(occurrence).ToString(), uriScope))
            {
                return false;
            }
            // Appended after whatever the perspective handler queued, so when the actions run the
            // pane step follows its search and selection steps; SelectedItem is then overwritten
            // with the occurrence itself.
            uriScope.ActionList.AddLast(() => ShowPaneAndGiveItFocus(occurrence));
            uriScope.SelectedItem = occurrence;

            return true;
        }

        public override bool CreatePostSearchAction(string action, UriActivationScope uriScope)
        {
            return false;
        }

        protected abstract int GetOccurrenceSearchId(Occurrence occurrence);
        protected abstract void ShowPaneAndGiveItFocus(Occurrence occurrence);

        /// <summary>
        /// Passing DbFilter.Empty instead of null makes the overload below apply the identifier
        /// rules rather than return every occurrence.
        /// </summary>
        public override IEnumerable<Occurrence> FetchObjects(string identifierType, string identifier)
        {
            return FetchObjects(identifierType, identifier, DbFilter.Empty);
        }

        public IEnumerable<Occurrence> FetchObjects(string identifierType, string identifier, DbFilter filter)
        {
            // A null filter skips identifier matching entirely and returns whatever the unfiltered
            // builder yields.
            if (filter == null)
            {
                return builder.Get();
            }
            if (identifierType.Equals(ArticleId, StringComparison.OrdinalIgnoreCase) && identifier.IsInt())
            {
                var articleIdFilter = new DbFilter(new DbFilterAttribute(occurrenceMapper.GetProperty<int>(x => x.ArticleId), Convert.ToInt32(identifier)));
                return builder.Filter(DbFilter.And(articleIdFilter, filter)).Get();
            }
            if (identifierType.Equals(QuantityId, StringComparison.OrdinalIgnoreCase) && identifier.IsInt())
            {
                var quantityIdFilter = new DbFilter(new DbFilterAttribute(occurrenceMapper.GetProperty<int?>(x => x.QuantityId), Convert.ToInt32(identifier)));
                return builder.Filter(DbFilter.And(quantityIdFilter, filter)).Get();
            }
            // Checked last because it is a substring test: "article_id" and "quantity_id" both
            // contain "id", so moving this above would send them to the Id column. Types such as
            // "occurrence_id" or "id" land here, while a non-integer identifier or any other type
            // returns an empty array.
            if (identifierType.Contains(Id, StringComparison.OrdinalIgnoreCase) && identifier.IsInt())
            {
                var idFilter = new DbFilter(new DbFilterAttribute(occurrenceMapper.GetProperty<int>(x => x.Id), Convert.ToInt32(identifier)));
                return builder.Filter(DbFilter.And(idFilter, filter)).Get();
            }
            return new Occurrence[0];
        }
    }
}
