/*
 * Handles URIs for systems, either as a free-text search or as a lookup by id. Both paths queue an
 * action that opens the system list pane and registers this handler for pane status, and the
 * callbacks then run the prepared delegates. A text search has no system to select, so
 * selectAction is cleared and the search runs both when the pane is shown and again when it
 * finishes loading. An id lookup searches on show, or selects directly when no search is wanted,
 * and selects after loading, at which point the handler unregisters.
 */
using Desktop.Common.Perspective;
using Desktop.Common.MainViews;
using Desktop.Common.PaneStatus;
using Desktop.Common.Uri;
using Desktop.Systems.Lists;
using Domain.Services.Filter;
using Domain;
using Frontend.Infrastructure.Notification;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Read;
using Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Desktop.Systems.Uri
{
    public class SystemUriHandler : UriHandlerBase<Domain.System>, IPaneStatusListener, ISystemUriHandler
    {
        private readonly DbItemBuilder<Domain.System> builder;
        private readonly SystemMapper mapper;
        private readonly Func<IPerspectiveModule> mainView;
        private readonly IPaneStatusManager paneStatusManager;
        private Domain.System systemToSelect;
        private Action<Domain.System> searchAction;
        private Action<Domain.System> selectAction;

        public SystemUriHandler(Func<Mediator> mediator,
            DbItemBuilder<Domain.System> builder,
            SystemMapper mapper,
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

        public override HashSet<string> AllowedSearchColumns { get; } = new HashSet<string> { "id" };

        public override bool CreateSearch(string searchTerm, UriActivationScope uriScope)
        {
            // Cleared so that a previous id lookup's system and selection do not carry over;
            // OnPaneFinishedLoading then falls back to the search delegate.
            this.systemToSelect = null;
            this.selectAction = null;
            uriScope.ActionList.AddLast(() =>
            {
                var systemListModule = typeof(SystemListViewModel);
                mainView().Views.Show(systemListModule);
                PerspectiveTypeToListenTo = ModuleType.Systems;
                PaneViewModelTypeToListenTo = systemListModule;
                this.paneStatusManager.AddPaneStatusListener(this);
            });

            // The parameter is ignored; the search uses the captured term.
            searchAction = (Domain.System system) =>
            {
                PerformSearch(ModuleType.Systems, searchTerm);
            };

            return true;
        }

        public override bool CreateSearchAndSelectAction(string identifierType, string identifier, UriActivationScope uriScope, bool performSearch = true)
        {
            // FetchObjects yields a single item that is null for a non-matching type or a
            // non-integer id, which produces the not-found message.
            systemToSelect = FetchObjects(identifierType, identifier).FirstOrDefault();
            if (systemToSelect == null)
            {
                uriScope.ActivationEvent.ErrorMsg = Languages.Language.GetLang("LANG_SYSTEM_NOT_FOUND");
                return false;
            }

            // Listening begins only when this queued action runs.
            uriScope.ActionList.AddLast(() =>
            {
                var systemListModule = typeof(SystemListViewModel);
                mainView().Views.Show(systemListModule);
                PerspectiveTypeToListenTo = ModuleType.Systems;
                PaneViewModelTypeToListenTo = systemListModule;
                this.paneStatusManager.AddPaneStatusListener(this);
            });

            searchAction = (Domain.System system) =>
            {
                if (performSearch)
                {
                    PerformSearch(ModuleType.Systems, typeof(Domain.System), system.Id);
                    return;
                }
                // Without a search, the system is selected at once on show and selected again
                // after loading.
                selectAction(system);
            };

            this.selectAction = (system) =>
            {
                var theMediator = Mediator();
                theMediator.For<Domain.System>().Selection.Set(system);
                theMediator.Focus.Set<SystemListViewModel, Domain.System>();
            };

            uriScope.SelectedItem = this.systemToSelect;
            return true;
        }

        public override bool CreatePostSearchAction(string action, UriActivationScope uriScope)
        {
            return false;
        }

        public override IEnumerable<Domain.System> FetchObjects(string identifierType, string identifier)
        {
            AttributeDefinition idAttrDef = this.mapper.GetProperty<int>(x => x.Id);

            Domain.System system = null;
            // Only the Id attribute's string id with an integer identifier reaches the database;
            // anything else yields null.
            if (identifierType == idAttrDef.StringId && identifier.IsInt())
            {
                system = this.builder.GetItem((object)identifier);
            }
            yield return system;
        }

        public void OnPaneIsShown(Type paneViewModelType)
        {
            // Skips the call when no search or lookup has prepared a delegate yet.
            if (this.searchAction == null) return;
            searchAction(this.systemToSelect);
        }

        public void OnPaneFinishedLoading(Type paneViewModelType)
        {
            this.paneStatusManager.RemovePaneStatusListener(this);
            // An id lookup ends with selection. A text search has no selectAction, so it repeats
            // the search instead.
            if (selectAction != null)
            {
                selectAction.Invoke(this.systemToSelect);
                return;
            }

            searchAction.Invoke(this.systemToSelect);
        }
    }
}
