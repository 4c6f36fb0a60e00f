using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.ViewModel;

namespace Desktop.Rooms.RDS.Panes
{
    /// <summary>
    /// The rooms' side of the data-sheet pane: while none of the selected rooms has a sheet it
    /// offers the ways to create one, otherwise it shows (and saves) the sheet. It reacts only
    /// while rooms are focused.
    /// </summary>
    public class CreateOrShowRoomRdsPaneViewModel : ViewModelBase
    {
        private readonly Mediator scope;
        private readonly SelectionEventHandler selectionEventHandler;
        private ShowView shownView = ShowView.ShowRDSView;

        public CreateOrShowRoomRdsPaneViewModel(Mediator scope, CreateRoomRdsPaneViewModel createRoomRdsPaneViewModel, ShowRoomRdsPaneViewModel showRoomRdsPaneViewModel)
        {
            this.scope = scope;
            CreateRoomRdsPaneViewModel = createRoomRdsPaneViewModel;
            ShowRoomRdsPaneViewModel = showRoomRdsPaneViewModel;

            // A sheet created from the create view switches the pane to the sheet.
            CreateRoomRdsPaneViewModel.Created += rooms => Load(rooms);

            selectionEventHandler = new SelectionEventHandler(scope, GetType(), new List<Type>());
            selectionEventHandler.Add<Room>(OnRoomSelectionChanged);
            selectionEventHandler.FocusChangedWithNoSelectionChange += OnlyFocusChanged;
            this.scope.For<Room>().Edit.After += OnRoomsChanged;
        }

        public CreateRoomRdsPaneViewModel CreateRoomRdsPaneViewModel { get; }
        public ShowRoomRdsPaneViewModel ShowRoomRdsPaneViewModel { get; }

        public bool ShowCreateRDSView => shownView == ShowView.ShowCreateRDSView;
        public bool ShowRDSView => shownView == ShowView.ShowRDSView;

        /// <summary>
        /// A selection where no room has a sheet gets the create view; as soon as one room has a
        /// sheet the sheet is shown (it tells which rooms lack one).
        /// </summary>
        public void Load(IEnumerable<Room> rooms)
        {
            var roomList = rooms.Where(r => r != null).ToList();
            shownView = roomList.Any() && roomList.All(r => r.RdsType == RDSStatus.None)
                ? ShowView.ShowCreateRDSView
                : ShowView.ShowRDSView;

            if (shownView == ShowView.ShowCreateRDSView)
            {
                CreateRoomRdsPaneViewModel.Load(roomList);
            }
            else
            {
                ShowRoomRdsPaneViewModel.Load(roomList);
            }

            Notify(() => ShowCreateRDSView);
            Notify(() => ShowRDSView);
        }

        public void Save()
        {
            if (ShowRDSView)
            {
                ShowRoomRdsPaneViewModel.Save();
            }
        }

        public bool HasChanges()
        {
            return ShowRDSView && ShowRoomRdsPaneViewModel.HasChanges();
        }

        public void OnShown()
        {
            Load(scope.For<Room>().Selection.Get());
        }

        internal void InternalUnsubscribeFromEvents()
        {
            OnUnsubscribeFromEvents();
        }

        protected override void OnUnsubscribeFromEvents()
        {
            base.OnUnsubscribeFromEvents();
            selectionEventHandler.RemoveAllHandlersFor<Room>();
            selectionEventHandler.FocusChangedWithNoSelectionChange.RemoveHandler(OnlyFocusChanged);
            scope.For<Room>().Edit.After -= OnRoomsChanged;
            ShowRoomRdsPaneViewModel.RoomRdsViewModel.Cleanup();
        }

        private void OnlyFocusChanged(Type focusedType)
        {
            if (focusedType == typeof(Room))
            {
                Load(scope.For<Room>().Selection.Get());
            }
        }

        private void OnRoomsChanged(IList<Room> rooms)
        {
            // A sheet created, derived or deleted on a selected room changes which view is shown.
            var selected = scope.For<Room>().Selection.Get();
            if (rooms.Any(selected.Contains))
            {
                Load(selected);
            }
        }

        private void OnRoomSelectionChanged(IList<Room> selected)
        {
            if (scope.Focus.GetFocusedEntityType() != typeof(Room))
            {
                return;
            }

            Load(selected);
        }
    }
}
