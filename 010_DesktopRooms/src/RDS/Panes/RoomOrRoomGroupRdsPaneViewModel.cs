/*
 * Manages the rooms perspective's data-sheet pane, which wraps two child view models and shows the
 * one that fits the focused entity type. Rooms use CreateOrShowRoomRdsPaneViewModel, and room
 * groups and room group types use RoomGroupRdsPaneViewModel. On every focus change it notifies
 * both visibility flags and re-titles the pane from the matching selection. Unsubscribing the pane
 * also unsubscribes both children.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.MainViews;
using Desktop.Common.Panes;
using Desktop.Common.PaneTitles;
using Domain;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;

namespace Desktop.Rooms.RDS.Panes
{
    /// <summary>
    /// The rooms perspective's data-sheet pane: the sheet of the selected rooms (or the ways to
    /// create one) while rooms are focused, the sheet of the selected room groups while room groups
    /// or their types are focused (the room template pane's twin).
    /// </summary>
    public sealed class RoomOrRoomGroupRdsPaneViewModel : BasePaneViewModel<RoomOrRoomGroupRdsPaneView>
    {
        private readonly ITitleGenerationRules titleGenerationRules;
        public override PaneDockPosition DefaultPaneDockPosition => PaneDockPosition.Left;

        public RoomOrRoomGroupRdsPaneViewModel(
            RoomOrRoomGroupRdsPaneView view,
            Mediator scope,
            IPerspectiveModule currentPerspective,
            CreateOrShowRoomRdsPaneViewModel createOrShowRoomRdsPaneViewModel,
            ITitleGenerationRules titleGenerationRules,
            ShowRoomGroupRdsPaneViewModel roomGroupRdsPaneViewModel)
            : base(view, scope, currentPerspective)
        {
            this.titleGenerationRules = titleGenerationRules;
            CreateOrShowRoomRdsPaneViewModel = createOrShowRoomRdsPaneViewModel;
            RoomGroupRdsPaneViewModel = roomGroupRdsPaneViewModel;
        }

        public CreateOrShowRoomRdsPaneViewModel CreateOrShowRoomRdsPaneViewModel { get; }
        public ShowRoomGroupRdsPaneViewModel RoomGroupRdsPaneViewModel { get; }

        /// <summary>
        /// The focus is read on every get, so the binding refreshes only when OnFocusChanged
        /// notifies this property.
        /// </summary>
        public bool ShowRoomRdsView => Scope.Focus.GetFocusedEntityType() == typeof(Room);
        /// <summary>
        /// Room group types show the room group sheet too, so the two flags are never both true.
        /// </summary>
        public bool ShowRoomGroupRdsView => Scope.Focus.GetFocusedEntityType() == typeof(RoomGroup)
                                            || Scope.Focus.GetFocusedEntityType() == typeof(RoomGroupType);

        protected override string PaneName => Languages.Language.GetLang("LANG_ROOM_DATA_SHEET");

        protected override ITitleBuilder CreateTitleController()
        {
            // The title holds the pane name plus the selection. Multi-selection is passed as not
            // supported.
            return new PaneNameSelectionAndSearchTitleBuilder(PaneName, SupportsMultiSelection.No, titleGenerationRules);
        }

        protected override void Focused()
        {
            // The pane takes the focus but keeps the focused entity type.
            Scope.Focus.Set(GetType(), Scope.Focus.GetFocusedEntityType());
        }

        protected override void OnShown()
        {
            base.OnShown();
            // Only the child that is visible is told about the show and has its title set from the
            // current selection, and when neither entity type is focused nothing loads.
            if (ShowRoomRdsView)
            {
                CreateOrShowRoomRdsPaneViewModel.OnShown();
                OnRoomSelectionChanged(Scope.For<Room>().Selection.Get());
            }
            else if (ShowRoomGroupRdsView)
            {
                RoomGroupRdsPaneViewModel.OnShown();
                OnRoomGroupSelectionChanged(Scope.For<RoomGroup>().Selection.Get());
            }
        }

        protected override void OnSubscribeToEvents()
        {
            base.OnSubscribeToEvents();
            Scope.For<Room>().Selection.Changed.After += OnRoomSelectionChanged;
            Scope.For<RoomGroup>().Selection.Changed.After += OnRoomGroupSelectionChanged;
            Scope.Focus.Changed += OnFocusChanged;
        }

        protected override void OnUnsubscribeFromEvents()
        {
            base.OnUnsubscribeFromEvents();
            Scope.For<Room>().Selection.Changed.After -= OnRoomSelectionChanged;
            Scope.For<RoomGroup>().Selection.Changed.After -= OnRoomGroupSelectionChanged;
            Scope.Focus.Changed -= OnFocusChanged;

            // The children's subscriptions are released here instead of through their own pane
            // lifecycles.
            CreateOrShowRoomRdsPaneViewModel.InternalUnsubscribeFromEvents();
            RoomGroupRdsPaneViewModel.InternalUnsubscribeFromEvents();
        }

        private void OnRoomSelectionChanged(IList<Room> rooms)
        {
            // Rooms without a data sheet are left out of the title.
            TitleController.UpdateSelectionTitleBasedOn(rooms.Where(r => r.RdsType != RDSStatus.None));
        }

        /// <summary>
        /// Room groups are counted in the title whether or not they have a sheet, unlike rooms.
        /// </summary>
        private void OnRoomGroupSelectionChanged(IList<RoomGroup> roomGroups)
        {
            TitleController.UpdateSelectionTitleBasedOn(roomGroups);
        }

        private void OnFocusChanged(FocusChangedEventArgs e)
        {
            if (e.EntityType == typeof(Room))
            {
                // A focus on RoomGroupType updates no title and leaves the previous one in place;
                // only the visibility flags below change.
                TitleController.UpdateSelectionTitleBasedOn(Scope.For<Room>().Selection.Get());
            }
            else if (e.EntityType == typeof(RoomGroup))
            {
                TitleController.UpdateSelectionTitleBasedOn(Scope.For<RoomGroup>().Selection.Get());
            }
            // Both flags are notified because a focus change can hide one child and show the
            // other.
            Notify(() => ShowRoomRdsView);
            Notify(() => ShowRoomGroupRdsView);
        }
    }
}
