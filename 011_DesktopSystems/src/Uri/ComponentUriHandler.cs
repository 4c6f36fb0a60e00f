/*
 * Handles URIs that point to one occurrence by its id. CreateSearchAndSelectAction looks the
 * occurrence up, queues an action that opens the system list pane and registers this handler for
 * pane status, and prepares two delegates. When the pane is shown, the search delegate either
 * searches on the occurrence id or goes straight to selection. When the pane finishes loading, the
 * handler unregisters itself and selects and focuses the occurrence in the system list. The pane
 * callbacks rely on the fields prepared by that earlier call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Perspective;
using Desktop.Common.MainViews;
using Desktop.Common.PaneStatus;
using Desktop.Common.Uri;
using Desktop.Systems.Lists;
using Domain.Services.Filter;
using Domain;
using Frontend.Infrastructure.Notification;
using Infrastructure.ORM.Attribute;
using Infrastructure.Extensions;

namespace Desktop.Systems.Uri
{
    public class ComponentUriHandler : UriHandlerBase<Occurrence>, IComponentUriHandler, IPaneStatusListener
    {
        private readonly OccurrenceMapperBuilder builder;
        private readonly OccurrenceMapper mapper;
        private readonly Func<IPerspectiveModule> mainView;
        private readonly IPaneStatusManager paneStatusManager;
        /// <summary>
        /// Set by CreateSearchAndSelectAction and used by both pane callbacks.
        /// </summary>
        private Occurrence occurrenceToSelect;
        private Action<Occurrence> searchAction;
        private Action<Occurrence> selectAction;

        public ComponentUriHandler(Func<Mediator> mediator,
            OccurrenceMapperBuilder builder,
            OccurrenceMapper mapper,
            Func<IPerspectiveModule> mainView,
            ISearchFactory searchFactory,
            IPaneStatusManager paneStatusManager)
            : base(mediator, searchFactory)
        {
            this.builder = builder;
            this.mapper = mapper;
            this.mainView = mainView;
            this.paneStatusManager = paneStatusManager;
        }

        public Type ListenerType { get { return this.GetType(); } }

        public ModuleType PerspectiveTypeToListenTo { get; private set; }

        public Type PaneViewModelTypeToListenTo { get; private set; }

        public override string[] ValidPostSearchActions { get; } = { };

        public override HashSet<string> AllowedSearchColumns { get; } = new HashSet<string> { "occurrence_id" };

        public override bool CreateSearchAndSelectAction(string identifierType, string identifier, UriActivationScope uriScope, bool performSearch = true)
        {
            // FetchObjects yields exactly one item, which is null when the type or id does not
            // match, so any unrecognised input ends here with an error message.
            occurrenceToSelect = FetchObjects(identifierType, identifier).FirstOrDefault();
            if (occurrenceToSelect == null)
            {
                uriScope.ActivationEvent.ErrorMsg = Languages.Language.GetLang("LANG_UNABLE_TO_FIND_OCCURRENCE_TO_UPDATE") + ": " + identifier;
                return false;
            }

            // Listening starts only when this queued action runs, so the pane callbacks for this
            // handler cannot fire before it.
            uriScope.ActionList.AddLast(() =>
            {
                var systemListModule = typeof(SystemListViewModel);
                mainView().Views.Show(systemListModule);
                PerspectiveTypeToListenTo = ModuleType.Systems;
                PaneViewModelTypeToListenTo = systemListModule;
                this.paneStatusManager.AddPaneStatusListener(this);
            });

            // With performSearch false, the pane-shown callback selects directly, and the loading
            // callback later selects again.
            searchAction = (Occurrence occurrence) =>
            {
                if (performSearch)
                {
                    PerformSearch(ModuleType.Systems, typeof(Occurrence), occurrence.Id);
                    return;
                }
                selectAction(occurrence);
            };

            this.selectAction = (occurrence) =>
            {
                var theMediator = Mediator();
                theMediator.For<Occurrence>().Selection.Set(occurrence);
                theMediator.Focus.Set<SystemListViewModel, Occurrence>();
            };

            uriScope.SelectedItem = this.occurrenceToSelect;
            return true;
        }

        public override bool CreatePostSearchAction(string action, UriActivationScope uriScope)
        {
            return false;
        }

        public override IEnumerable<Occurrence> FetchObjects(string identifierType, string identifier)
        {
            AttributeDefinition idAttrDef = this.mapper.GetProperty<int>(x => x.Id);

            Occurrence occurence = null;
            // Requires the identifier type to equal the Id attribute's string id and the
            // identifier to parse as an int; otherwise null is yielded.
            if (identifierType == idAttrDef.StringId && identifier.IsInt())
            {
                occurence = this.builder.GetItem((object)identifier); // Sinse Occurence inherits from ParameticItem, we need to cast to object
            }
            yield return occurence;
        }

        public void OnPaneIsShown(Type paneViewModelType)
        {
            this.searchAction(this.occurrenceToSelect);
        }

        public void OnPaneFinishedLoading(Type paneViewModelType)
        {
            // Unregisters before selecting, so later loads of the pane no longer reach this
            // handler.
            this.paneStatusManager.RemovePaneStatusListener(this);
            this.selectAction(this.occurrenceToSelect);
        }
    }
}
