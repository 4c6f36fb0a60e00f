/*
 * Starts a change list automatically when a room or its RDS field data is added, edited or deleted
 * within a perspective, but only if forced logging is enabled for the matching change-list type.
 * OnActivate attaches the two handlers to the Add, Edit and Delete execute events of the mediator
 * scope for Room and IRoomRdsFieldDataManager. OnDeactivate removes those same subscriptions. Both
 * handlers skip starting a change list while the shared ChangeListState singleton reports that
 * logging has already started. Otherwise they pass the event arguments on to the base
 * StartChangeList.
 */
using Desktop.Common.ChangeList;
using Desktop.Common.Perspective;
using Domain;
using Domain.Services.ChangeLists;
using Domain.Services.DynGUI;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using System;

namespace Desktop.Rooms.ChangeLists
{
    internal sealed class RoomChangeListHandler : ChangeListHandlerBase
    {
        /// <summary>
        /// Kept alongside the base class so the room handler can query forced-logging settings; the
        /// service is resolved only on first use through Lazy.
        /// </summary>
        private readonly Lazy<IChangeListService> changeListService;

        public RoomChangeListHandler(Lazy<IChangeListService> changeListService, Lazy<IDialogService> dialogService) : base(changeListService, dialogService)
        {
            this.changeListService = changeListService;
        }

        public override ModuleType Type
        {
            get { return ModuleType.Room; }
        }

        public override void OnActivate(Mediator perspectiveScope)
        {
            perspectiveScope.For<Room>().Add.ExecuteEvent += OnExecuteRoomChange;
            perspectiveScope.For<Room>().Edit.ExecuteEvent += OnExecuteRoomChange;
            perspectiveScope.For<Room>().Delete.ExecuteEvent += OnExecuteRoomChange;

            perspectiveScope.For<IRoomRdsFieldDataManager>().Add.ExecuteEvent += OnExecuteRoomRdsChange;
            perspectiveScope.For<IRoomRdsFieldDataManager>().Edit.ExecuteEvent += OnExecuteRoomRdsChange;
            perspectiveScope.For<IRoomRdsFieldDataManager>().Delete.ExecuteEvent += OnExecuteRoomRdsChange;
        }

        /// <summary>
        /// Must detach exactly the six handlers that OnActivate attached. A missed removal would
        /// leave a handler running after deactivation, and a later activation would then run it
        /// twice per event.
        /// </summary>
        public override void OnDeactivate(Mediator perspectiveScope)
        {
            perspectiveScope.For<Room>().Add.ExecuteEvent -= OnExecuteRoomChange;
            perspectiveScope.For<Room>().Edit.ExecuteEvent -= OnExecuteRoomChange;
            perspectiveScope.For<Room>().Delete.ExecuteEvent -= OnExecuteRoomChange;

            perspectiveScope.For<IRoomRdsFieldDataManager>().Add.ExecuteEvent -= OnExecuteRoomRdsChange;
            perspectiveScope.For<IRoomRdsFieldDataManager>().Edit.ExecuteEvent -= OnExecuteRoomRdsChange;
            perspectiveScope.For<IRoomRdsFieldDataManager>().Delete.ExecuteEvent -= OnExecuteRoomRdsChange;
        }

        private void OnExecuteRoomChange(ExecuteEventArgs<Room> eventArgs)
        {
            if (!ChangeListState.Instance.IsLoggingStarted && changeListService.Value.IsForceLoggingEnabled(ChangeListType.Document))
            {
                StartChangeList(eventArgs);
            }
        }

        private void OnExecuteRoomRdsChange(ExecuteEventArgs<IRoomRdsFieldDataManager> eventArgs)
        {
            if (!ChangeListState.Instance.IsLoggingStarted && ChangeListService.Value.IsForceLoggingEnabled(ChangeListType.DocumentRds))
            {
                StartChangeList<IRoomRdsFieldDataManager>(eventArgs);
            }
        }
    }
}
