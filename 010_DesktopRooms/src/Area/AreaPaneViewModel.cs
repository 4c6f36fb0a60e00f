/*
 * Keeps an area pane that shows either a room group list or a room level list and switches between
 * them as the shared selection and focus change. Each list model is initialized when the pane is
 * shown. The focused entity type then picks the list, and the current selection is replayed into
 * it. The selection handlers for project entities, room group types, room groups and room levels
 * act only on a single selected item, switch to the matching list and forward that item. Bindings
 * read the visible list through CurrentList, which is announced again only when the shown list
 * actually changes.
 */
using System.Linq;

using Desktop.Common;
using Desktop.Common.MainViews;
using Desktop.Common.Panes;
using Desktop.Rooms.Area.RoomGroups;
using Desktop.Rooms.Area.RoomLevels;

using Domain;

using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;

using Infrastructure.Extensions;
using Infrastructure.Helpers;

using Languages;

namespace Desktop.Rooms.Area
{
    public class AreaPaneViewModel : BasePaneViewModel<AreaPaneView>
    {
        /// <summary>
        /// Starts as ShowingNoList, so CurrentList is null and OnFocusChanged does nothing until
        /// OnShown or a selection handler picks a list.
        /// </summary>
        private ShowingListStatus showingListStatus;

        public AreaPaneViewModel(
            Mediator scope,
            IPerspectiveModule module,
            RoomGroupAreaListViewModel roomGroupList,
            RoomLevelAreaListViewModel roomLevelList
        )
            : base(new AreaPaneView(), scope, module)
        {
            RoomGroupList = roomGroupList;
            RoomLevelList = roomLevelList;
            // Gives the room level list a back-reference to this pane; the room group list gets
            // none here.
            RoomLevelList.AreaPane = this;
            this.showingListStatus = ShowingListStatus.ShowingNoList;
        }


        public RoomGroupAreaListViewModel RoomGroupList { get; }
        public RoomLevelAreaListViewModel RoomLevelList { get; }

        /// <summary>
        /// Returns the model of the visible list, or null while neither has been chosen.
        /// </summary>
        public object CurrentList
        {
            get
            {
                if (IsShowingRoomGroupList) return RoomGroupList;
                if (IsShowingRoomLevelList) return RoomLevelList;
                return null;
            }
        }

        public override PaneDockPosition DefaultPaneDockPosition => PaneDockPosition.BottomOfMainList;
        protected override string PaneName => Language.GetLang("LANG_AREA");
	    #region Private methods

        private bool IsShowingRoomGroupList => this.showingListStatus == ShowingListStatus.ShowingRoomGroupList;
        private bool IsShowingRoomLevelList => this.showingListStatus == ShowingListStatus.ShowingRoomLevelList;

        protected override void Focused()
        {
        }
        protected override void OnShown()
        {
            base.OnShown();
            RoomGroupList.Initialize();
            this.RoomLevelList.Initialize();
            // The focused entity type decides the list: RoomGroup or RoomGroupType gives the group
            // list, and any other type gives the level list.
            Refresh(Scope.Focus.GetFocusedEntityType());
            if (IsShowingRoomGroupList)
            {
                // The group list is seeded from the first selected room group type. If no type is
                // selected, the group type of the first selected room group is used, and with
                // neither selected nothing is passed.
                var types = Scope.For<RoomGroupType>().Selection.Get().ToList();
                if (types.Any())
                {
                    RoomGroupList.OnRoomGroupTypeSelected(types.First());
                }
                else
                {
                    var groups = Scope.For<RoomGroup>().Selection.Get().ToList();
                    if (groups.Any())
                        RoomGroupList.OnRoomGroupTypeSelected(groups.First().GroupType);
                }
            }
            else
            {
                // Unlike OnProjectEntitySelectionChanged, this passes on the whole current
                // selection, whatever its size.
                RoomLevelList.OnProjectEntitySelected(Scope.For<ProjectEntity>().Selection.Get());
            }
        }

        protected override void OnSubscribeToEvents()
        {
            base.OnSubscribeToEvents();
            Scope.For<ProjectEntity>().Selection.Changed.After += OnProjectEntitySelectionChanged;
            Scope.For<RoomGroupType>().Selection.Changed.After += OnRoomGroupTypeSelectionChanged;
            Scope.For<RoomGroup>().Selection.Changed.After += OnRoomGroupSelectionChanged;
            Scope.For<RoomLevel>().Selection.Changed.After += OnRoomLevelSelectionChanged;
            Scope.Focus.Changed += OnFocusChanged;
        }

        /// <summary>
        /// Focus.Changed is removed here as well, and the child lists are told to
        /// unsubscribe as well.
        /// </summary>
        protected override void OnUnsubscribeFromEvents()
        {
            base.OnUnsubscribeFromEvents();
            Scope.For<ProjectEntity>().Selection.Changed.After -= OnProjectEntitySelectionChanged;
            Scope.For<RoomGroupType>().Selection.Changed.After -= OnRoomGroupTypeSelectionChanged;
            Scope.For<RoomGroup>().Selection.Changed.After -= OnRoomGroupSelectionChanged;
            Scope.For<RoomLevel>().Selection.Changed.After -= OnRoomLevelSelectionChanged;
            Scope.Focus.Changed -= OnFocusChanged;
            RoomGroupList.InternalUnsubscribeFromEvents();
            RoomLevelList.InternalUnsubscribeFromEvents();
        }

        private void OnProjectEntitySelectionChanged(System.Collections.Generic.IList<ProjectEntity> selection)
        {
            // Empty or multiple selections leave the pane and both lists unchanged; the other
            // three handlers follow the same rule.
            if(selection.Count != 1) return;
            ShowRoomLevelList();
            RoomLevelList.OnProjectEntitySelected(selection);            
        }

        private void OnRoomGroupTypeSelectionChanged(System.Collections.Generic.IList<RoomGroupType> selection)
        {
            if(selection.Count != 1) return;
            ShowRoomGroupList();
            // Forwards the single selected type; the Select is an identity projection.
            RoomGroupList.OnRoomGroupTypeSelected(selection.Select(g => g).First());
        }

        private void OnRoomGroupSelectionChanged(System.Collections.Generic.IList<RoomGroup> selection)
        {
            if(selection.Count != 1) return;
            ShowRoomGroupList();
            // A selected room group shows the list for its group type rather than for the group
            // itself.
            RoomGroupList.OnRoomGroupTypeSelected(selection.Select(g => g.GroupType).First());
        }

        private void OnRoomLevelSelectionChanged(System.Collections.Generic.IList<RoomLevel> selection)
        {
            if (selection.Count != 1) return;
            ShowRoomLevelList();
            RoomLevelList.OnRoomLevelSelected(selection);
        }

        /// <summary>
        /// Focus only pulls the pane across to the other list. From the group list, a ProjectEntity
        /// or RoomLevel focus switches to levels. From the level list, a RoomGroup or RoomGroupType
        /// focus switches to groups. Every other type falls into the empty default case and changes
        /// nothing.
        /// </summary>
        private void OnFocusChanged(FocusChangedEventArgs args)
        {
            if (IsShowingRoomGroupList)
            {
                new SimpleTypeSwitch()
                    .Case<ProjectEntity>(() => { ShowRoomLevelList(); })
                    .Case<RoomLevel>(() => { ShowRoomLevelList(); })
                    .CaseDefault()
                    .Switch(args.EntityType, "OnFocusChanged");
            }
            else if (IsShowingRoomLevelList)
            {
                new SimpleTypeSwitch()
                    .Case<RoomGroup>(() => { ShowRoomGroupList(); })
                    .Case<RoomGroupType>(() => { ShowRoomGroupList(); })
                    .CaseDefault()
                    .Switch(args.EntityType, "OnFocusChanged");
            }
        }

        /// <summary>
        /// Unlike OnFocusChanged, the default case here chooses the level list, so any type outside
        /// the room group pair, for example ProjectEntity, ends on levels.
        /// </summary>
        private void Refresh(System.Type type)
        {
            new SimpleTypeSwitch()
                .Case<RoomGroup>(() => { ShowRoomGroupList(); })
                .Case<RoomGroupType>(() => { ShowRoomGroupList(); })
                .CaseDefault(() => { ShowRoomLevelList(); })
                .Switch(type, "Refresh");
        }

        /// <summary>
        /// Returning early when this list is already shown keeps Notify from firing for a switch
        /// that changes nothing; ShowRoomLevelList does the same for the other state.
        /// </summary>
        private void ShowRoomGroupList()
        {
            if (IsShowingRoomGroupList) return;
            this.showingListStatus = ShowingListStatus.ShowingRoomGroupList;
            Notify(() => CurrentList);
        }

        private void ShowRoomLevelList()
        {
            if (IsShowingRoomLevelList) return;
            this.showingListStatus = ShowingListStatus.ShowingRoomLevelList;
            Notify(() => CurrentList);
        }

        #endregion 
    }
}
