/*
 * Shows, for one room and one equipment list type, either a pane offering to create that list or
 * the list itself, and swaps between them through the Content property. Load checks the room
 * equipment type cache. If the room lacks the list, it binds the creation view model to a reused
 * pane. If the room has it, it builds the list view and view model once, and reloads them only
 * when the room changes or a reload is forced. A successful creation and any edit of the matching
 * room equipment type both re-enter Load. Save, HasChanges, Activate, Deactivate and Unload
 * forward to the list view model and do nothing before one exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Rooms.Commands;
using Desktop.Rooms.EquipmentList.Finishes;
using Desktop.Rooms.EquipmentList.Shared;
using Domain;
using Frontend.Infrastructure.DI;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.PropertyChanged;
using Frontend.WPF.View;
using Ninject;

namespace Desktop.Rooms.EquipmentList.Rooms
{
    public class CreateOrShowEquipmentListViewModel : PropertyChangedImpl
    {
        private readonly IRoomEquipmentTypeCache roomEquipmentTypes;
        /// <summary>
        /// Created lazily, so the creation view model and its Created subscription exist only once
        /// a room lacking the list has been loaded.
        /// </summary>
        private readonly Lazy<EquipmentTypeNotCreatedViewModel> createEquipmentListViewModel;
        private readonly Lazy<RoomEquipmentListViewModel> equipmentlist;
        private readonly Lazy<RoomFinishesListViewModel> finisheslist;
        private readonly EquipmentListType equipmentListType;
        private IView content;
        private IView createRoomRdsPaneView;
        private IView equipmentListView;
        /// <summary>
        /// Set on the first Load that finds the list and then kept; its kind, finishes or standard,
        /// follows equipmentListType, which never changes for this instance.
        /// </summary>
        private RoomEquipmentListViewModel equipmentListVm;

        public CreateOrShowEquipmentListViewModel(Mediator scope,
            EquipmentListType equipmentListType,
            IRoomEquipmentTypeCache roomEquipmentTypes,
            Lazy<EquipmentTypeNotCreatedViewModel> equipmentTypeNotCreatedViewModel,
            Lazy<RoomEquipmentListViewModel> equipmentlist,
            Lazy<RoomFinishesListViewModel> finisheslist)
        {
            this.Scope = scope;
            this.equipmentListType = equipmentListType;
            this.roomEquipmentTypes = roomEquipmentTypes;
            this.createEquipmentListViewModel = equipmentTypeNotCreatedViewModel;
            this.equipmentlist = equipmentlist;
            this.finisheslist = finisheslist;

            // Subscribed for this instance's lifetime; RoomEquipmentTypeChanged narrows the edits
            // down to this room and list type.
            this.Scope.For<RoomEquipmentType>().Edit.After += RoomEquipmentTypeChanged;
        }

        public IView Content
        {
            get { return this.content; }
            private set
            {
                // Raises the notification only on an actual change, so setting the same view again
                // does not make the bound host refresh.
                if (this.content != value)
                {
                    this.content = value;
                    Notify(nameof(Content));
                }
            }
        }

        protected Mediator Scope { get; set; }

        private Room Room { get; set; }

        public void Load(Room room, bool reload = false)
        {
            Room = room;

            // Replaces the kernel's EquipmentListType binding with this instance's type before the
            // lazy view models below are first used in this method.
            Container.NinjectInstance.Kernel.Rebind<EquipmentListType>().ToConstant(this.equipmentListType);
            
            if (!this.roomEquipmentTypes.DoesRoomHaveGivenEquipmentList(room.Id, this.equipmentListType.Id))
            {
                // Subscribing only while the value is not yet created attaches the handler exactly
                // once, however often Load reaches this branch.
                if (!this.createEquipmentListViewModel.IsValueCreated)
                {
                    this.createEquipmentListViewModel.Value.Created += () =>
                    {
                        RoomEquipmentTypeCreated();
                    };
                }
                
                // The pane is created once and reused; only its DataContext is reassigned.
                this.createRoomRdsPaneView = this.createRoomRdsPaneView ?? new Common.CreateStatusInRoomView();
                var viewModel = this.createEquipmentListViewModel.Value;
                this.createRoomRdsPaneView.DataContext = viewModel;
                // Load re-queries the creation commands so their enabled state matches the current
                // room.
                viewModel.Load();
                Content = this.createRoomRdsPaneView;
                return;
            }
            
            if (this.equipmentListVm == null)
            {
                if (this.equipmentListType.IsFinishesType)
                {
                    this.equipmentListView = this.equipmentListView ?? new FinishesEquipmentListView();
                    this.equipmentListVm = this.finisheslist.Value;
                    this.equipmentListView.DataContext = this.equipmentListVm;
                }
                else
                {
                    this.equipmentListView = this.equipmentListView ?? new EquipmentListView();
                    this.equipmentListVm = this.equipmentlist.Value;
                    this.equipmentListView.DataContext = this.equipmentListVm;
                }
            }
            
            Content = this.equipmentListView;

            // Reloading is skipped when the same room is shown again: Load(roomA) twice loads
            // once, then Load(roomB) or reload true loads again. A list view model with no room
            // yet has a null Room, so the first call always loads.
            if ((room.Id != this.equipmentListVm.Room?.Id) || reload)
            {
                this.equipmentListVm.Load(room, this.equipmentListType);
            }

            Scope.Focus.Set(typeof(EquipmentListViewModelBase<,>), typeof(Occurrence));
        }

        public void Save()
        {
            this.equipmentListVm?.Save();
        }

        public bool HasChanges()
        {
            // False until a list view model exists, so a pane still offering creation never
            // reports unsaved changes.
            return this.equipmentListVm != null && this.equipmentListVm.HasChanges();
        }

        public void Deactivate()
        {
            this.equipmentListVm?.OnDeactivate();
        }

        public void Activate()
        {
            this.equipmentListVm?.OnActivate();
        }

        public void Unload()
        {
            this.equipmentListVm?.Unload();
        }

        /// <summary>
        /// Runs after a successful creation: Load now finds the list and shows it, and Activate
        /// runs only after Load has set the list view model.
        /// </summary>
        private void RoomEquipmentTypeCreated()
        {
            Load(Room);
            Activate();
        }

        private void RoomEquipmentTypeChanged(IList<RoomEquipmentType> obj)
        {
            // Only the first edited item is examined; an empty list is ignored.
            var roomEquipmentType = obj.FirstOrDefault();

            if (roomEquipmentType == null)
                return;

            if (Equals(roomEquipmentType.EquipmentListType, this.equipmentListType) &&
                Equals(roomEquipmentType.Room, Room))
            {
                // Passing true forces the list to reload even though the room is unchanged.
                Load(Room, true);
            }
        }
    }
}
