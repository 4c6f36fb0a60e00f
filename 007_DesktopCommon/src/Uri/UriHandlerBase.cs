/*
 * Shared base for URI handlers that holds the segment name constants, the perspective a handler
 * currently serves, and the two ways a search reaches a perspective. Both PerformSearch overloads
 * publish an ExternalSearchEvent on the messenger for the given perspective. They then call the
 * SetPostSearchFocus hook, which does nothing unless overridden. Derived handlers decide how
 * identifiers map to objects and which actions to queue.
 */
using System;
using System.Collections.Generic;
using Desktop.Common.Events;
using Desktop.Common.Perspective;
using Domain;
using Domain.Services.Filter;
using Frontend.Infrastructure.Notification;
using Infrastructure.ORM;

namespace Desktop.Common.Uri
{
    public abstract class UriHandlerBase<T> : IUriHandler
    {
        private readonly ISearchFactory searchFactory;
        /// <summary>
        /// Lowercase segment and identifier type names; OccurrenceUriHandler matches ArticleId,
        /// QuantityId and Id against these with case-insensitive comparisons.
        /// </summary>
        public const string Details = "details";
        public const string RDS = "rds";
        public const string EquipmentList = "equipmentlist";
        public const string FuncNo = "funcno";
        public const string ArtNo = "itemnumber";
        public const string Id = "id";
        public const string Article = "article";
        public const string ArticleId = "article_id";
        public const string QuantityId = "quantity_id";
        public const string Occurrence = "occurrence";
        public const string OccurrenceId = "occurrence_id";


        protected UriHandlerBase(Func<Mediator> mediator, ISearchFactory searchFactory)
        {
            this.searchFactory = searchFactory;
            Mediator = mediator;
        }

        /// <summary>
        /// Set by UriHandlerMapper when it returns this handler for a perspective; because handlers
        /// are shared instances, the value is whatever was set last.
        /// </summary>
        public ModuleType CurrentPerspectiveType { get; set; }
        protected Func<Mediator> Mediator { get; private set; }

        public abstract string[] ValidPostSearchActions { get; }
        public abstract HashSet<string> AllowedSearchColumns { get; }

        public virtual bool CreateSearch(string searchTerm, UriActivationScope uriScope)
        {
            // The closure reads uriScope.Perspective when it runs, not when queued; the term is
            // the segment that followed "search".
            uriScope.ActionList.AddLast(() => PerformSearch(uriScope.Perspective, searchTerm));
            return true;
        }

        public abstract bool CreateSearchAndSelectAction(string identifierType, string identifier,
            UriActivationScope uriScope, bool performSearch = true);

        public abstract bool CreatePostSearchAction(string action, UriActivationScope uriScope);

        public abstract IEnumerable<T> FetchObjects(string identifierType, string identifier);

        public virtual void SetPostSearchFocus()
        {
        }

        public void PerformSearch(ModuleType perspectiveType, string searchString)
        {
            var messenger = MessengerList.Instance.GetOrAddForPerspective(perspectiveType);
            var searchEvent = new ExternalSearchEvent { SearchString = searchString };
            messenger.Publish(searchEvent);

            SetPostSearchFocus();
        }

        public void PerformSearch(ModuleType perspectiveType, Type entityType, int entityId)
        {
            // The definition is marked shared and named "custom search"; the factory combines it
            // with the entity id into an identity search, which is how ProductUriHandler searches
            // for its product.
            var searchDefinition = CreateFilterDefinition("custom search", entityType);

            var search = searchFactory.CreateIdentitySearch(entityType, searchDefinition, entityId);
            var messenger = MessengerList.Instance.GetOrAddForPerspective(perspectiveType);
            var searchEvent = new ExternalSearchEvent { Search = search };
            messenger.Publish(searchEvent);

            SetPostSearchFocus();
        }

        protected FilterDefinition CreateFilterDefinition(string name, Type entityType)
        {
            return new FilterDefinition
            {
                Name = name,
                EntityType = entityType,
                EntityTypeName = entityType.Name,
                Shared = true
            };
        }
    }
}
