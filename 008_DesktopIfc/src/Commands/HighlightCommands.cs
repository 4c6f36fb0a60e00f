/*
 * Provides toggle-style commands that control how the IFC viewer highlights occurrences. The
 * abstract base keeps the command's enabled state and IsPressed in step with the viewer. It
 * subscribes to the viewer's HighlightOccurrenceOptionChanged event when a viewer is already shown
 * at construction, or becomes shown while connected, and unsubscribes when the viewer is hidden.
 * Subclasses define how the pressed state is read and written. HighlightRoomsCommand stores its
 * choice as the inverted user project preference viewer-highlight-occurrences and switches the
 * shown viewer to room highlighting.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.MainViews;
using Desktop.Common.Panes;
using Domain;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Infrastructure.Preferences;
using Integration.Concepts.ConnectionStatus;
using Integration.Ifc;
using Languages;

namespace Desktop.Ifc.Commands
{
    public abstract class HighlightCommandBase : ViewCommandBase, ITwoStateCommand
    {
        protected HighlightCommandBase(Mediator scope, IExternalDataSourceRegistry dataSourceRegistry, IPerspectiveModule module) :
            base(scope, module)
        {
            DataSourceRegistry = dataSourceRegistry;
            RefreshCanExecuteWhen(DataSourceRegistry.ConnectionChanged);
            RefreshCanExecuteWhenViewsChange();

            // These handlers track viewers shown or hidden later. The check below covers a viewer
            // that is already visible when the command is built.
            module.Views.Shown += OnViewShown;
            module.Views.Hidden += OnViewHidden;

            var viewerWhenLoaded = module.Views.GetIfShown<IfcViewerViewModel>();
            if (viewerWhenLoaded != null) 
                SubscribeToHighlightOptionChanges(viewerWhenLoaded);
        }

        public IExternalDataSourceRegistry DataSourceRegistry { get; }

        /// <summary>
        /// The setter writes through the subclass first and then raises the change, so bound toggle
        /// buttons read the new state.
        /// </summary>
        public bool IsPressed
        {
            get { return GetCurrentValue(); }
            set
            {
                SetCurrentValue(value);
                OnPropertyChanged(nameof(IsPressed));
            }
        }

        /// <summary>
        /// Conditional("DEBUG") removes every call to this method from non-DEBUG builds, so the
        /// check costs nothing in release.
        /// </summary>
        [Conditional("DEBUG")]
        protected static void ThrowIfDebugAndMismatch(bool shouldHighlightOccurrenceAccordingToPreferences, bool shouldHighlightOccurrenceAccordingToViewer)
        {
            if(shouldHighlightOccurrenceAccordingToPreferences != shouldHighlightOccurrenceAccordingToViewer)
                throw new InvalidOperationException("Mismatch between preference and viewer value");
        }

        /// <summary>
        /// Setting the Occurrence selection to its own current value replays it, so selection
        /// handlers run again under the new mode. It does nothing unless Occurrence is the focused
        /// entity type.
        /// </summary>
        protected void RepeatOccurrenceSelectionIfFocused()
        {
            if(Scope.Focus.GetFocusedEntityType() != typeof(Occurrence))
                return;

            Scope.For<Occurrence>().Selection.Set(Scope.For<Occurrence>().Selection.Get());
        }

        private void OnViewHidden(IPaneContainerViewModel<Frontend.WPF.View.IView> paneContainer)
        {
            if(paneContainer.ViewModel is IfcViewerViewModel shownFileViewer)
                UnsubscribeToHighlightOptionChanges(shownFileViewer);
        }

        private void UnsubscribeToHighlightOptionChanges(IfcViewerViewModel ifcViewerViewModel)
        {
            ifcViewerViewModel.EventHandler.HighlightOccurrenceOptionChanged -= HighlightOptionChanged;
        }

        private void OnViewShown(IPaneContainerViewModel<Frontend.WPF.View.IView> paneContainer)
        {
            // A viewer is subscribed only while connected; a viewer shown while disconnected is
            // not tracked until it is shown again.
            if (paneContainer.ViewModel is IfcViewerViewModel shownFileViewer && DataSourceRegistry.IsConnected)
                SubscribeToHighlightOptionChanges(shownFileViewer);
        }

        private void SubscribeToHighlightOptionChanges(IfcViewerViewModel ifcViewerViewModel)
        {
            ifcViewerViewModel.EventHandler.HighlightOccurrenceOptionChanged += HighlightOptionChanged;
        }

        /// <summary>
        /// The option value is ignored. Any change simply makes CanExecute and IsPressed be read
        /// again.
        /// </summary>
        private void HighlightOptionChanged(BaseIfcViewerEventHandler.HighlightOccurrenceOption highlightOption)
        {
            RaiseCanExecuteChanged();
            OnPropertyChanged(nameof(IsPressed));
        }

        protected abstract bool GetCurrentValue();
        protected abstract void SetCurrentValue(bool value);
    }

    public class HighlightRoomsCommand : HighlightCommandBase
    {
        private readonly IUserPreferenceService preferences;

        public HighlightRoomsCommand(Mediator scope, IExternalDataSourceRegistry dataSourceRegistry,  IPerspectiveModule module, IUserPreferenceService preferences) 
            : base(scope, dataSourceRegistry, module)
        {
            this.preferences = preferences;
        }

        public override string Title => Language.GetLang("LANG_HIGHLIGHT_ROOMS");

        /// <summary>
        /// The command is enabled only when connected with the viewer visible. If GetIfShown
        /// returns null, the comparison with Item is false and the command is disabled.
        /// </summary>
        protected override bool CanExecuteCore(object parameter)
        {
            return DataSourceRegistry.IsConnected && 
                   CurrentModule.Views.IsVisible<IfcViewerViewModel>() && 
                   //This command operates under the assumption that the ifc viewer is in "Highlight Articles" mode. 
                   CurrentModule.Views.GetIfShown<IfcViewerViewModel>()?.EventHandler.HighlightArticleOption == BaseIfcViewerEventHandler.HighlightOccurrenceOption.Item;
        }

        protected override void ExecuteCore(object parameter)
        {
            IsPressed = !IsPressed;
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return EmptyPermissionChecks;
        }

        protected override void SetCurrentValue(bool shouldHighlightRooms)
        {
            // The preference stores the inverse: passing true saves viewer-highlight-occurrences
            // as false.
            var shouldHighlightOccurrence = !shouldHighlightRooms;
            preferences.SetUserProjectPreferenceValue("viewer-highlight-occurrences", shouldHighlightOccurrence);

            var ifcViewer = CurrentModule.Views.GetIfShown<IfcViewerViewModel>();
            
            // The preference is saved even when no viewer is shown; the viewer itself is changed
            // only when present.
            if (ifcViewer == null) 
                return;

            ifcViewer.EventHandler.HighlightArticleOption = BaseIfcViewerEventHandler.HighlightOccurrenceOption.RoomOccursIn;
            // Previous highlights and colorings are cleared before the selection is replayed.
            ifcViewer.NavigationHandler.ClearHighlightedAndColoredObjects();

            RepeatOccurrenceSelectionIfFocused();
        }

        protected override bool GetCurrentValue()
        {
            // The preference is only a fallback for when no viewer is shown; otherwise the
            // viewer's option decides. For example, with the preference unset (rooms false) but
            // the viewer on RoomOccursIn, the result is true.
            var shouldRoomsBeHighlighted = GetShouldRoomsBeHighlighted();

            var ifcViewer = CurrentModule.Views.GetIfShown<IfcViewerViewModel>();
            if (ifcViewer == null) 
                return shouldRoomsBeHighlighted;

            var viewerValue = ifcViewer.EventHandler.HighlightArticleOption == BaseIfcViewerEventHandler.HighlightOccurrenceOption.RoomOccursIn;

            return viewerValue;
        }

        private bool GetShouldRoomsBeHighlighted()
        {
            // A missing preference defaults to true, which means occurrences are highlighted and
            // rooms are not.
            var shouldHighlightOccurrence = preferences.GetPreferenceBool("viewer-highlight-occurrences", true);

            var shouldHighlightRooms = !shouldHighlightOccurrence;

            return shouldHighlightRooms;
        }
    }
}
