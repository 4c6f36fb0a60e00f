/*
 * Left-docked pane that hosts one child view model for rooms and one for room templates and picks
 * between them by the entity type in focus. ShowRoomRdsView and ShowRoomTemplateRdsView are
 * re-raised on every focus change so the view can swap content. When shown, only the child
 * matching the focused type is initialised, and the title is built from that type's selection.
 * Selection and focus events keep the title current until unsubscribe, which also detaches both
 * children.
 */
using System.Collections.Generic;
using System.Linq;
using Frontend.WPF.ViewModel;
using Frontend.Infrastructure.Notification;
using Domain;
using Frontend.Infrastructure;
using Desktop.Common.Panes;
using Desktop.Common.MainViews;
using Desktop.Common.PaneTitles;

namespace Desktop.Rooms.RDS.Panes
{
    public sealed class RoomOrRoomTemplateRdsPaneViewModel : BasePaneViewModel<RoomOrRoomTemplateRdsPaneView>
    {
        private readonly ITitleGenerationRules titleGenerationRules;
        public override PaneDockPosition DefaultPaneDockPosition => PaneDockPosition.Left;

        public RoomOrRoomTemplateRdsPaneViewModel(
            RoomOrRoomTemplateRdsPaneView view, 
            Mediator scope, 
            IPerspectiveModule currentPerspective,
            CreateOrShowRoomRdsPaneViewModel createOrShowRoomRdsPaneViewModel,
            ITitleGenerationRules titleGenerationRules,
            ShowRoomTemplateRdsPaneViewModel roomTemplateRdsPaneViewModel)
            : base(view, scope, currentPerspective)
        {
            this.titleGenerationRules = titleGenerationRules;
            CreateOrShowRoomRdsPaneViewModel = createOrShowRoomRdsPaneViewModel;
            RoomTemplateRdsPaneViewModel = roomTemplateRdsPaneViewModel;
        }

        public CreateOrShowRoomRdsPaneViewModel CreateOrShowRoomRdsPaneViewModel { get; }
        public ShowRoomTemplateRdsPaneViewModel RoomTemplateRdsPaneViewModel { get; }

        /// <summary>
        /// Both flags are false while any other entity type is focused.
        /// </summary>
        public bool ShowRoomRdsView => Scope.Focus.GetFocusedEntityType() == typeof(Room);
        public bool ShowRoomTemplateRdsView => Scope.Focus.GetFocusedEntityType() == typeof(RoomTemplate);

        protected override string PaneName => Languages.Language.GetLang("LANG_ROOM_DATA_SHEET");

        protected override ITitleBuilder CreateTitleController()
        {
            return new PaneNameSelectionAndSearchTitleBuilder(PaneName, SupportsMultiSelection.No, titleGenerationRules);
        }

        protected override void Focused()
        {
            // Passes on the entity type already in focus rather than one of its own, so the two
            // visibility flags keep their value when the pane itself is focused.
            Scope.Focus.Set(GetType(), Scope.Focus.GetFocusedEntityType());
        }

        protected override void OnShown()
        {
            base.OnShown();
            // With any other entity type focused, neither child is initialised and the title is
            // left untouched.
            if (Scope.Focus.GetFocusedEntityType() == typeof(Room))
            {
                CreateOrShowRoomRdsPaneViewModel.OnShown();
                OnRoomSelectionChanged(Scope.For<Room>().Selection.Get());
            }
            else if (Scope.Focus.GetFocusedEntityType() == typeof(RoomTemplate))
            {
                RoomTemplateRdsPaneViewModel.OnShown();
                OnRoomTemplateSelectionChanged(Scope.For<RoomTemplate>().Selection.Get());
            }
        }

        protected override void OnSubscribeToEvents()
        {
            base.OnSubscribeToEvents();
            Scope.For<Room>().Selection.Changed.After += OnRoomSelectionChanged;
            Scope.For<RoomTemplate>().Selection.Changed.After += OnRoomTemplateSelectionChanged;
            Scope.Focus.Changed += OnFocusChanged;
        }

        protected override void OnUnsubscribeFromEvents()
        {
            base.OnUnsubscribeFromEvents();
            Scope.For<Room>().Selection.Changed.After -= OnRoomSelectionChanged;
            Scope.For<RoomTemplate>().Selection.Changed.After -= OnRoomTemplateSelectionChanged;
            Scope.Focus.Changed -= OnFocusChanged;

            // Detaching the children here ties their event subscriptions to this pane's lifetime.
            CreateOrShowRoomRdsPaneViewModel.InternalUnsubscribeFromEvents();
            RoomTemplateRdsPaneViewModel.InternalUnsubscribeFromEvents();
        }

        private void OnRoomSelectionChanged(IList<Room> rooms)
        {
            // Rooms without an RDS are left out of the title; e.g. three selected rooms, one with
            // NoRDS, build the title from two.
            TitleController.UpdateSelectionTitleBasedOn(rooms.Where(r => r.RdsType != RDSStatus.NoRDS));
        }

        private void OnRoomTemplateSelectionChanged(IList<RoomTemplate> roomGroups)
        {
            TitleController.UpdateSelectionTitleBasedOn(roomGroups);
        }

        private void OnFocusChanged(FocusChangedEventArgs e)
        {
            // Focus on another entity type leaves the title unchanged, but both visibility flags
            // are still re-raised below.
            if (e.EntityType == typeof (Room))
            {
                TitleController.UpdateSelectionTitleBasedOn(Scope.For<Room>().Selection.Get());
            }
            else if(e.EntityType == typeof(RoomTemplate))
            {
                TitleController.UpdateSelectionTitleBasedOn(Scope.For<RoomTemplate>().Selection.Get());
            }
            Notify(() => ShowRoomRdsView);
            Notify(() => ShowRoomTemplateRdsView);
        }
    }
}
