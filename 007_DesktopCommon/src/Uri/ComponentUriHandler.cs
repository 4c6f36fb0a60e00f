/*
 * Turns an occurrence id from a URI into an Occurrence, then shows the system browser and selects
 * that occurrence once the pane is ready. CreateSearchAndSelectAction looks up the occurrence,
 * queues an action that shows the pane and registers this handler as a pane-status listener, and
 * stores a search delegate and a select delegate. OnPaneIsShown runs the search, or selects
 * directly if search was turned off. OnPaneFinishedLoading unregisters the handler and selects the
 * occurrence. The three mutable fields are shared by these calls, so CreateSearchAndSelectAction
 * must run before either pane callback.
 */
namespace Desktop.Common.Uri
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Threading;
    using Desktop.Common.MainViews;
    using Desktop.Common.PaneStatus;
    using Desktop.Common.Perspective;
    using Desktop.Common.Systems.SystemBrowser;
    using Domain;
    using Frontend.Infrastructure.Notification;
    using Infrastructure.Extensions;

    public class ComponentUriHandler : UriHandlerBase<Occurrence>, IPaneStatusListener
    {
        /// <summary>
        /// No post-search actions exist, which matches CreatePostSearchAction returning false.
        /// </summary>
        public override string[] ValidPostSearchActions { get; } = { };

        public override HashSet<string> AllowedSearchColumns { get; } = new HashSet<string>(new[]{
            "occurrence_id"
        });

        private readonly OccurrenceMapperBuilder builder;

        private readonly OccurrenceMapper mapper;

        private readonly Func<IPerspectiveModule> mainView;

        private readonly IPaneStatusManager paneStatusManager;

        /// <summary>
        /// Written by CreateSearchAndSelectAction and read by both pane callbacks; a later call
        /// replaces it.
        /// </summary>
        private Occurrence occurrenceToSelect;

        private Action<Occurrence> searchAction;

        private Action<Occurrence> selectAction;

        public ComponentUriHandler(Func<Mediator> mediator, OccurrenceMapperBuilder builder, OccurrenceMapper mapper,
            Func<IPerspectiveModule> mainView, IPaneStatusManager paneStatusManager) : base(mediator)
        {
            this.builder = builder;
            this.mapper = mapper;
            this.mainView = mainView;
            this.paneStatusManager = paneStatusManager;
        }

        public Type ListenerType => GetType();

        public PerspectiveTypes PerspectiveTypeToListenTo { get; private set; }

        public Type PaneViewModelTypeToListenTo { get; private set; }

        public override bool CreateSearchAndSelectAction(string identifierType, string identifier,
            UriActivationScope uriScope, bool performSearch = true)
        {
            // FetchObjects yields exactly one element, which may be null, so an unknown or
            // non-integer id ends up here as null.
            occurrenceToSelect = FetchObjects(identifierType, identifier).FirstOrDefault();
            if (occurrenceToSelect == null)
            {
                uriScope.ActivationEvent.ErrorMsg = Torvoza.Galtenix.Language.Language.GetLang("LANG_UNABLE_TO_FIND_OCCURRENCE_TO_UPDATE") + ": " + identifier;
                return false;
            }

            // This is deferred to the scope's action list; once the handler is registered, the
            // pane callbacks drive search and selection.
            uriScope.ActionList.AddLast((Action) (() =>
            {
                var systemBrowserViewModelType = typeof(SystemBrowserViewModel);
                this.mainView().Views.Show(systemBrowserViewModelType);
                // These are set before registering, so the target perspective and pane are in
                // place when the listener is added.
                this.PerspectiveTypeToListenTo = PerspectiveTypes.Systems;
                this.PaneViewModelTypeToListenTo = systemBrowserViewModelType;
                this.paneStatusManager.AddPaneStatusListener(this);
            }));

            searchAction = occurrence =>
            {
                if (performSearch)
                {
                    this.PerformSearch(PerspectiveTypes.Systems, typeof(Occurrence), occurrence.Id);
                }
                else
                {
                    // The field is read when the delegate runs, so it does not matter that it is
                    // assigned after this one.
                    this.selectAction(occurrence);
                }
            };

            selectAction = occurrence =>
            {
                var notificationMediator = this.Mediator();
                notificationMediator.For<Occurrence>().Selection.Set(occurrence);
                // The Occurrence selection is set first, then focus moves to the system browser.
                notificationMediator.Focus.Set<SystemBrowserViewModel, Occurrence>();
            };

            uriScope.SelectedItem = occurrenceToSelect;
            return true;
        }

        public override bool CreatePostSearchAction(string action, UriActivationScope uriScope)
        {
            return false;
        }

        public override IEnumerable<Occurrence> FetchObjects(string identifierType, string identifier)
        {
            var occurrenceIdDef = mapper.GetProperty<int>(x => x.Id);

            Occurrence result = null;
            // Only the Id column's string id is accepted, with an integer identifier; for example,
            // "42" leads to builder.GetItem("42"), while "abc" yields null.
            if (identifierType == occurrenceIdDef.StringId && identifier.IsInt())
            {
                result = this.builder.GetItem(identifier);
            }

            yield return result;
        }

        public void OnPaneIsShown(Type paneViewModelType)
        {
            this.searchAction(occurrenceToSelect);
        }

        public void OnPaneFinishedLoading(Type paneViewModelType)
        {
            // Unregistering first means later pane loads will not select this stale occurrence
            // again.
            this.paneStatusManager.RemovePaneStatusListener(this);
            this.selectAction(occurrenceToSelect);
        }
    }
}
