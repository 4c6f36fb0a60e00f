/*
 * Drives the RDS editor for the selected room groups. While room groups are focused, a selection
 * change or a focus change without selection change reloads the groups. An edit touching a
 * selected group reloads them whatever the focus. Focus on room group types loads an empty list.
 * Loading stores the groups, runs the shared editor's Load through IAsyncHelper, then refreshes
 * its view and the save button state.
 */
using Domain;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Multithreading;
using Frontend.WPF.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;
using Infrastructure.Notification;

namespace Desktop.Rooms.RDS.Panes
{
    public class ShowRoomGroupRdsPaneViewModel : ViewModelBase
    {
        private readonly Mediator scope;
        private readonly SelectionEventHandler selectionEventHandler;
        private readonly IAsyncHelper asyncHelper;

        public WeakEvent<IEnumerable<RoomGroup>> Created { get; set; } = new WeakEvent<IEnumerable<RoomGroup>>();

        public ShowRoomGroupRdsPaneViewModel(Mediator scope, RoomGroupRdsViewModel roomGroupRdsViewModel, IAsyncHelper asyncHelper)
        {
            this.scope = scope;
            RoomGroupRdsViewModel = roomGroupRdsViewModel;
            this.asyncHelper = asyncHelper;

            RoomGroups = new List<RoomGroup>();

            SaveCommand = new DelegateCommand(o => { SaveVOItems(); });

            selectionEventHandler = new SelectionEventHandler(scope, GetType(), new List<Type>());
            selectionEventHandler.Add<RoomGroup>(OnRoomGroupSelectionChanged);
            selectionEventHandler.Add<RoomGroupType>(OnRoomGroupTypeSelectionChanged);
            selectionEventHandler.FocusChangedWithNoSelectionChange += OnlyFocusChanged;

            // This handler bypasses selectionEventHandler, so OnUnsubscribeFromEvents removes it
            // separately.
            this.scope.For<RoomGroup>().Edit.After += OnRoomGroupsChanged;
        }

        public RoomGroupRdsViewModel RoomGroupRdsViewModel { get; }
        public DelegateCommand SaveCommand { get; }
        public IList<RoomGroup> RoomGroups { get; set; }

        /// <summary>
        /// False while the editor is read-only or no groups are loaded, e.g. right after room group
        /// types gain focus.
        /// </summary>
        public bool IsSaveButtonEnabled => !RoomGroupRdsViewModel.IsReadOnly && RoomGroups.Any();

        public void Load(IEnumerable<RoomGroup> roomGroups)
        {
            RoomGroups = roomGroups.ToList();

            // RoomGroups is replaced at once; the editor's Load takes no groups, and the
            // completion delegate refreshes its view and re-raises IsSaveButtonEnabled.
            asyncHelper.Async(null, () => { RoomGroupRdsViewModel.Load(); }, () =>
            {
                RoomGroupRdsViewModel.RefreshView();
                Notify(() => IsSaveButtonEnabled);
            });
        }

        public void Save()
        {
            RoomGroupRdsViewModel.Save();
        }

        public bool HasChanges()
        {
            return RoomGroupRdsViewModel.HasUnsavedChanges();
        }

        public void OnShown()
        {
            OnRoomGroupSelectionChanged(scope.For<RoomGroup>().Selection.Get());
        }

        /// <summary>
        /// Lets the parent pane reach the protected OnUnsubscribeFromEvents.
        /// </summary>
        internal void InternalUnsubscribeFromEvents()
        {
            OnUnsubscribeFromEvents();
        }

        protected override void OnUnsubscribeFromEvents()
        {
            base.OnUnsubscribeFromEvents();
            selectionEventHandler.RemoveAllHandlersFor<RoomGroup>();
            selectionEventHandler.RemoveAllHandlersFor<RoomGroupType>();
            selectionEventHandler.FocusChangedWithNoSelectionChange.RemoveHandler(OnlyFocusChanged);
            scope.For<RoomGroup>().Edit.After -= OnRoomGroupsChanged;
        }

        private void OnlyFocusChanged(Type focusedType)
        {
            if (focusedType == typeof(RoomGroup))
            {
                OnRoomGroupSelectionChanged(scope.For<RoomGroup>().Selection.Get());
            }
        }

        private void OnRoomGroupsChanged(IList<RoomGroup> roomGroups)
        {
            var changedRoomGroups = roomGroups.ToList();
            var selectedRoomGroups = scope.For<RoomGroup>().Selection.Get().ToList();
            // Reloads only if an edited group is selected; e.g. editing A and B while B and C are
            // selected reloads with B and C.
            if (changedRoomGroups.Any(selectedRoomGroups.Contains))
            {
                ReloadRoomGroups(selectedRoomGroups);
            }
        }

        private void OnRoomGroupSelectionChanged(IList<RoomGroup> selectedRoomGroups)
        {
            // Ignored while another entity type is focused.
            if (scope.Focus.GetFocusedEntityType() != typeof(RoomGroup))
            {
                return;
            }

            ReloadRoomGroups(selectedRoomGroups);
        }

        private void OnRoomGroupTypeSelectionChanged(IList<RoomGroupType> selectedRoomGroupTypes)
        {
            if (scope.Focus.GetFocusedEntityType() != typeof(RoomGroupType))
            {
                return;
            }

            // An empty list clears the groups and so disables saving.
            Load(Enumerable.Empty<RoomGroup>());
        }

        private void ReloadRoomGroups(IEnumerable<RoomGroup> selectedRoomGroups)
        {
            var selectedRoomGroupsList = selectedRoomGroups.AsList();
            Load(selectedRoomGroupsList);
        }

        private void SaveVOItems()
        {
            RoomGroupRdsViewModel.Save();
        }
    }
}
