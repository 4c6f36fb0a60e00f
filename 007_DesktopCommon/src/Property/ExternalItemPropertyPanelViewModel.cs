/*
 * Shows the IFC properties of the first selected external item in a property pane, and only while
 * an external data source is connected. The connection handler runs once at construction and again
 * on each registry ConnectionChanged event. It subscribes to or drops the mediator events for
 * external item edits, external item selection and room level selection, and sets the status
 * message. Each of those events leads into ShowOrCleanIfcProperties, which either clears the pane
 * or builds a fresh property view model over the mediator's external item selection. Nothing is
 * rebuilt while the pane is hidden; when it becomes visible again, the current selection and focus
 * are replayed.
 */
using System;
using System.Linq;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Multithreading;
using Integration.Concepts.ConnectionStatus;
using Integration.Concepts.Model;
using Desktop.Common.MainViews;
using Desktop.Common.Property.Providers;
using Domain;

namespace Desktop.Common.Property
{
    public class ExternalItemPropertyPanelViewModel : PropertyPanelViewModelBase
    {
        /// <summary>
        /// Also passed to the base class; kept here to reach the per-type channels through
        /// For&lt;T&gt;() and to build selection providers.
        /// </summary>
        private readonly Mediator scope;
        private readonly IExternalDataSourceRegistry externalDataSourceRegistry;
        private readonly IAsyncHelper asyncHelper;
        private readonly IIfcExternalObjectDisplayablePropertiesProvider ifcExternalObjectDisplayablePropertiesProvider;
        /// <summary>
        /// Backing field for StatusMessage: null while connected, a localized connect prompt while
        /// disconnected.
        /// </summary>
        private string connectionStatusMessage;

        public ExternalItemPropertyPanelViewModel(Mediator scope, 
                                                  IAsyncHelper asyncHelper,
                                                  IPerspectiveModule currentPerspective,
                                                  IExternalDataSourceRegistry externalDataSourceRegistry,
                                                  IIfcExternalObjectDisplayablePropertiesProvider ifcExternalObjectDisplayablePropertiesProvider,
                                                  IPropertyPanelProviderRepository propertyPropertyPanelProviderRepository)
            : base(scope, propertyPropertyPanelProviderRepository, currentPerspective)
        {
            this.scope = scope;
            this.asyncHelper = asyncHelper;
            this.externalDataSourceRegistry = externalDataSourceRegistry;
            this.ifcExternalObjectDisplayablePropertiesProvider = ifcExternalObjectDisplayablePropertiesProvider;

            // The handler is attached first so later registry changes are caught; the direct call
            // below then sets the subscriptions and message from the current connection state.
            this.externalDataSourceRegistry.ConnectionChanged += OnConnectionChanged;
            OnConnectionChanged();
        }

        public override string StatusMessage
        {
            get { return connectionStatusMessage; }
            set
            {
                // Skips the change notification when the value is unchanged, e.g. a repeated
                // connected event that keeps the message null.
                if (connectionStatusMessage == value)
                {
                    return;
                }

                connectionStatusMessage = value;
                Notify("StatusMessage");
            }
        }

        protected sealed override string PaneName => Languages.Language.GetLang("LANG_IFC_PROPERTIES");

        public override void OnIsVisibleChanged()
        {
            if (IsPaneVisible)
            {
                // The selection is shown before the focus is applied, so a null focused type still
                // ends with a cleared pane even if an item is selected.
                var focus = Scope.Focus;

                ShowOrCleanIfcProperties(this.scope.For<IExternalItem>().Selection.Get().FirstOrDefault());

                OnFocusChanged(focus.GetFocusedEntityType());
            }
            else
            {
                // When hidden, updates on the existing properties view model are suspended instead
                // of tearing it down.
                Properties?.SuspendUpdate();
            }
        }

        protected override void OnUnsubscribeFromEvents()
        {
            base.OnUnsubscribeFromEvents();
            // Besides the base cleanup, this drops the registry handler and the mediator
            // subscriptions made while connected.
            externalDataSourceRegistry.ConnectionChanged -= OnConnectionChanged;
            UnsubscribeFromEvents();
        }

        /// <summary>
        /// Runs only while the pane is visible: a null type clears the pane, IExternalItem rebuilds
        /// the view model unless that type is already shown, and any other type leaves the pane
        /// unchanged.
        /// </summary>
        protected override void OnFocusChanged(Type focusedEntityType)
        {
            if (!IsPaneVisible)
            {
                return;
            }

            if (focusedEntityType == null)
            {
                CleanPane();
            }
            else if (focusedEntityType == typeof(IExternalItem))
            {
                if (CurrentlyDisplayedType == focusedEntityType)
                {
                    return;
                }

                CurrentlyDisplayedType = typeof(IExternalItem);
                LogicalSelection = CreatePropertyViewModel();
                UpdatePanelToMatchLogicalSelection();
            }
        }

        protected override bool CanCreatePropertyPanelFor()
        {
            // With no registered providers this is false; otherwise it is true as soon as one
            // provider accepts the displayed type.
            return PropertyPanelProviderRepository.ViewModelProviders.Any(provider =>
                provider.CanProvideFor(CurrentlyDisplayedType));
        }

        protected override IDynamicPropertiesViewModel CreatePropertyViewModel()
        {
            // A new selection provider is created on each call and must be initialized before the
            // view model receives it, so each rebuild binds to the mediator's current
            // IExternalItem selection.
            var selection = new MediatorSelectionProvider<IExternalItem>(scope);
            selection.Initialize();
            return new IfcExternalObjectDisplayablePropertyTypeViewModel<IExternalItem>(scope, asyncHelper, ifcExternalObjectDisplayablePropertiesProvider, selection, CurrentPerspective);
        }

        private void SubscribeToEvents()
        {
            // Called on each switch to connected; UnsubscribeFromEvents removes the same three
            // handlers.
            scope.For<IExternalItem>().Edit.After += OnExternalItemChanged;
            scope.For<IExternalItem>().Selection.Changed.After += OnExternalItemSelectionChanged;
            scope.For<RoomLevel>().Selection.Changed.After += OnRoomLevelChanged;
        }

        private void UnsubscribeFromEvents()
        {
            scope.For<IExternalItem>().Edit.After -= OnExternalItemChanged;
            scope.For<IExternalItem>().Selection.Changed.After -= OnExternalItemSelectionChanged;
            scope.For<RoomLevel>().Selection.Changed.After -= OnRoomLevelChanged;
        }

        private void OnExternalItemChanged(System.Collections.Generic.IList<IExternalItem> externalItems)
        {
            // Passes reloadingElement true so an edit rebuilds the panel even though external
            // items are already shown, picking up the edited values.
            ShowOrCleanIfcProperties(externalItems.FirstOrDefault(), true);
        }

        private void OnExternalItemSelectionChanged(System.Collections.Generic.IList<IExternalItem> externalItems)
        {
            // Takes the non-reloading path, so it returns early when the pane already shows the
            // IExternalItem type.
            ShowOrCleanIfcProperties(externalItems.FirstOrDefault());
        }

        private void OnRoomLevelChanged(System.Collections.Generic.IList<RoomLevel> levels)
        {
            // Without a current source or a level handler, a room level change does nothing.
            var externalSource = externalDataSourceRegistry.GetCurrent();
            var levelHandler = externalSource?.GetObjectHandler<RoomLevel, Integration.Concepts.ExternalDataSources.Rooms.IExternalRoomLevel>();
            if (levelHandler != null)
            {
                // All selected levels are matched, and the external element of the first linked
                // match is used; if nothing is linked, this is null.
                var externalLevel = levelHandler.GetMatchResult(levels).Linked.FirstOrDefault()?.ExternalElement;
                if (externalLevel != null)
                {
                    scope.For<IExternalItem>().Selection.Set(externalLevel);
                    ShowOrCleanIfcProperties(externalLevel);
                }
                else
                {
                    // Nothing linked: the external selection and the pane are cleared so the
                    // previous item does not stay on screen.
                    scope.For<IExternalItem>().Selection.Clear();
                    ShowOrCleanIfcProperties(null);
                }
            }
        }

        private void ShowOrCleanIfcProperties(IExternalItem externalElement)
        {
            ShowOrCleanIfcProperties(externalElement, false);
        }

        /// <summary>
        /// Decision order: a hidden pane does nothing; a null item clears; the same type shown
        /// without reloading keeps the current view model; otherwise the view model is rebuilt.
        /// Example: select item A, then item B while visible, and only A triggers a build.
        /// </summary>
        private void ShowOrCleanIfcProperties(IExternalItem externalElement, bool reloadingElement)
        {
            if (!IsPaneVisible)
            {
                return;
            }

            if (externalElement == null)
            {
                CleanPane();
            }
            else
            {
                if (CurrentlyDisplayedType == typeof(IExternalItem) && (!reloadingElement))
                {
                    return;
                }

                CurrentlyDisplayedType = typeof(IExternalItem);
                LogicalSelection = CreatePropertyViewModel();
                UpdatePanelToMatchLogicalSelection();
            }
        }

        private void CleanPane()
        {
            // Resetting the displayed type lets the next external item selection rebuild instead
            // of hitting the early return.
            CurrentlyDisplayedType = null;
            LogicalSelection = null;
            UpdatePanelToMatchLogicalSelection();
        }

        private void OnConnectionChanged()
        {
            if (externalDataSourceRegistry.IsConnected)
            {
                SubscribeToEvents();
                StatusMessage = null;
            }
            else
            {
                UnsubscribeFromEvents();
                StatusMessage = Languages.Language.GetLang("LANG_CONNECT_TO_IFC");
            }
        }
    }
}
