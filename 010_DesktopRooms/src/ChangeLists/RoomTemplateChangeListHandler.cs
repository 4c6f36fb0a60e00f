/*
 * Starts a change list automatically when a room template or its RDS field data is added, edited
 * or deleted within a perspective, provided forced logging is enabled for the matching change-list
 * type. OnActivate attaches the two handlers to the Add, Edit and Delete execute events of the
 * mediator scope for RoomTemplate and IRoomTemplateRdsFieldDataManager. OnDeactivate removes the
 * same subscriptions. A handler starts nothing while the shared ChangeListState singleton reports
 * that logging has already started. Otherwise it hands the event arguments to the base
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
    internal sealed class RoomTemplateChangeListHandler : ChangeListHandlerBase
    {
        /// <summary>
        /// Kept alongside the base class so this handler can ask whether forced logging is enabled;
        /// the service is resolved only on first use through Lazy.
        /// </summary>
        private readonly Lazy<IChangeListService> changeListService;

        public RoomTemplateChangeListHandler(Lazy<IChangeListService> changeListService, Lazy<IDialogService> dialogService) : base(changeListService, dialogService)
        {
            this.changeListService = changeListService;
        }

        public override ModuleType Type
        {
            get { return ModuleType.RoomTemplate; }
        }

        public override void OnActivate(Mediator perspectiveScope)
        {
            perspectiveScope.For<RoomTemplate>().Add.ExecuteEvent += OnExecuteRoomTemplateChange;
            perspectiveScope.For<RoomTemplate>().Edit.ExecuteEvent += OnExecuteRoomTemplateChange;
            perspectiveScope.For<RoomTemplate>().Delete.ExecuteEvent += OnExecuteRoomTemplateChange;

            perspectiveScope.For<IRoomTemplateRdsFieldDataManager>().Add.ExecuteEvent += OnExecuteRoomTemplateRdsChange;
            perspectiveScope.For<IRoomTemplateRdsFieldDataManager>().Edit.ExecuteEvent += OnExecuteRoomTemplateRdsChange;
            perspectiveScope.For<IRoomTemplateRdsFieldDataManager>().Delete.ExecuteEvent += OnExecuteRoomTemplateRdsChange;
        }

        /// <summary>
        /// Must remove the same six subscriptions that OnActivate added; otherwise a handler keeps
        /// firing after deactivation and runs twice after the next activation.
        /// </summary>
        public override void OnDeactivate(Mediator perspectiveScope)
        {
            perspectiveScope.For<RoomTemplate>().Add.ExecuteEvent -= OnExecuteRoomTemplateChange;
            perspectiveScope.For<RoomTemplate>().Edit.ExecuteEvent -= OnExecuteRoomTemplateChange;
            perspectiveScope.For<RoomTemplate>().Delete.ExecuteEvent -= OnExecuteRoomTemplateChange;

            perspectiveScope.For<IRoomTemplateRdsFieldDataManager>().Add.ExecuteEvent -= OnExecuteRoomTemplateRdsChange;
            perspectiveScope.For<IRoomTemplateRdsFieldDataManager>().Edit.ExecuteEvent -= OnExecuteRoomTemplateRdsChange;
            perspectiveScope.For<IRoomTemplateRdsFieldDataManager>().Delete.ExecuteEvent -= OnExecuteRoomTemplateRdsChange;
        }

        private void OnExecuteRoomTemplateChange(ExecuteEventArgs<RoomTemplate> eventArgs)
        {
            // Template edits are checked against the Document type and template RDS edits against
            // DocumentRds, the same split used for rooms, so forced logging can be on for one kind
            // and off for the other.
            if (!ChangeListState.Instance.IsLoggingStarted && changeListService.Value.IsForceLoggingEnabled(ChangeListType.Document))
            {
                StartChangeList(eventArgs);
            }
        }

        private void OnExecuteRoomTemplateRdsChange(ExecuteEventArgs<IRoomTemplateRdsFieldDataManager> eventArgs)
        {
            if (!ChangeListState.Instance.IsLoggingStarted && ChangeListService.Value.IsForceLoggingEnabled(ChangeListType.DocumentRds))
            {
                StartChangeList<IRoomTemplateRdsFieldDataManager>(eventArgs);
            }
        }
    }
}
