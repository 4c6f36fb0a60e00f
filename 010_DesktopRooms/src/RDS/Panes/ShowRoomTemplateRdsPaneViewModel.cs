/*
 * Shows the data sheet of the selected room templates in the data-sheet pane and saves it. Three
 * inputs reload the sheet: a selection change while room templates are focused, a focus moving to
 * room templates without a selection change, and an edit of a selected template. Each calls Load,
 * which stores the templates and then loads the sheet through the async helper.
 * InternalUnsubscribeFromEvents detaches all of these and cleans up the sheet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Multithreading;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;

namespace Desktop.Rooms.RDS.Panes
{
    /// <summary>
    /// Shows and saves the sheet of the selected room templates in the data-sheet pane; it reacts
    /// only while room templates are focused (the room group pane's twin for templates).
    /// </summary>
    public class ShowRoomTemplateRdsPaneViewModel : ViewModelBase<ShowRoomTemplateRdsPaneView>
    {
        private readonly Mediator scope;
        private readonly SelectionEventHandler selectionEventHandler;
        private readonly IAsyncHelper asyncHelper;

        public ShowRoomTemplateRdsPaneViewModel(ShowRoomTemplateRdsPaneView view, Mediator scope, RoomTemplateRdsViewModel roomTemplateRdsViewModel, IAsyncHelper asyncHelper)
            : base(view)
        {
            this.scope = scope;
            this.asyncHelper = asyncHelper;
            RoomTemplateRdsViewModel = roomTemplateRdsViewModel;
            // Changing the view filter only redraws the sheet.
            RoomTemplateRdsViewModel.CurrentRdsViewFilterChanged += () => RoomTemplateRdsViewModel.RefreshView();
            // The list starts empty so that IsSaveButtonEnabled can be evaluated before the first
            // Load.
            RoomTemplates = new List<RoomTemplate>();

            SaveCommand = new DelegateCommand(o => Save());

            // The empty type list is handed to the selection handler unchanged, and only the room
            // template handler is added below.
            selectionEventHandler = new SelectionEventHandler(scope, GetType(), new List<Type>());
            selectionEventHandler.Add<RoomTemplate>(OnRoomTemplateSelectionChanged);
            selectionEventHandler.FocusChangedWithNoSelectionChange += OnlyFocusChanged;

            // An edit of a selected template (e.g. a sheet created on it) reloads the sheet.
            this.scope.For<RoomTemplate>().Edit.After += OnRoomTemplatesChanged;
        }

        public RoomTemplateRdsViewModel RoomTemplateRdsViewModel { get; }
        public DelegateCommand SaveCommand { get; }
        public IList<RoomTemplate> RoomTemplates { get; private set; }

        /// <summary>
        /// Saving needs a writable sheet and at least one loaded template.
        /// </summary>
        public bool IsSaveButtonEnabled => !RoomTemplateRdsViewModel.IsReadOnly && RoomTemplates.Any();

        public void Load(IEnumerable<RoomTemplate> roomTemplates)
        {
            // The templates are copied before the sheet loads, so the save button's state uses the
            // new selection.
            RoomTemplates = roomTemplates.ToList();
            // The redraw and the save-button notification run only after the sheet's Load has
            // finished, so the button cannot be enabled from a sheet that is not loaded yet.
            asyncHelper.Async(null, () => RoomTemplateRdsViewModel.Load(), () =>
            {
                RoomTemplateRdsViewModel.RefreshView();
                Notify(() => IsSaveButtonEnabled);
            });
        }

        public void Save()
        {
            RoomTemplateRdsViewModel.Save();
        }

        public bool HasChanges()
        {
            return RoomTemplateRdsViewModel.HasUnsavedChanges();
        }

        public void OnShown()
        {
            Load(scope.For<RoomTemplate>().Selection.Get());
        }

        internal void InternalUnsubscribeFromEvents()
        {
            OnUnsubscribeFromEvents();
        }

        protected override void OnUnsubscribeFromEvents()
        {
            base.OnUnsubscribeFromEvents();
            selectionEventHandler.RemoveAllHandlersFor<RoomTemplate>();
            selectionEventHandler.FocusChangedWithNoSelectionChange.RemoveHandler(OnlyFocusChanged);
            scope.For<RoomTemplate>().Edit.After -= OnRoomTemplatesChanged;
            // The sheet is cleaned up here, so this view model is not meant to be used after
            // unsubscribing.
            RoomTemplateRdsViewModel.Cleanup();
        }

        private void OnlyFocusChanged(Type focusedType)
        {
            // This covers switching back to templates without changing the selection: the sheet
            // reloads even though no selection event fired while it was hidden.
            if (focusedType == typeof(RoomTemplate))
            {
                Load(scope.For<RoomTemplate>().Selection.Get());
            }
        }

        private void OnRoomTemplatesChanged(IList<RoomTemplate> roomTemplates)
        {
            var selected = scope.For<RoomTemplate>().Selection.Get();
            // It reloads only if an edited template is among the selected ones: with A and B
            // selected and C edited, nothing happens. The whole selection is reloaded, not just
            // the edited templates.
            if (roomTemplates.Any(selected.Contains))
            {
                Load(selected);
            }
        }

        private void OnRoomTemplateSelectionChanged(IList<RoomTemplate> selected)
        {
            // A hidden pane (another entity type focused) does not reload.
            if (scope.Focus.GetFocusedEntityType() != typeof(RoomTemplate))
            {
                return;
            }

            Load(selected.AsList());
        }
    }
}
