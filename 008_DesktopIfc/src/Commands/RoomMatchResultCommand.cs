/*
 * Opens a modal window that lists how the project's rooms match the rooms of the connected
 * external model. Each execution gets the room object handler of the current data source, then
 * takes the model's rooms and the attribute configuration from it. It builds a SyncManager and a
 * SyncFilterResultViewModelBase from these together with the injected builders and factories. The
 * window is shown modally over the main window, and the enabled state refreshes whenever the
 * connection changes.
 */
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Sync;
using Domain;
using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Services;
using Infrastructure.Data;
using Infrastructure.ORM;
using Integration.Concepts.ConnectionStatus;
using Integration.Concepts.ExternalDataSources.Rooms;
using Integration.Desktop;
using Integration.Ifc;
using Integration.Ifc.Room;
using Languages;
using System.Collections.Generic;

namespace Desktop.Ifc.Commands
{
    public class RoomMatchResultCommand : DesktopCommand
    {
        private readonly GetMainWindow getMainWindow;
        private readonly IUserPermission userPermission;
        private readonly ISqlExecuter executer;
        private readonly IExternalDataSourceRegistry dataSourceRegistry;
        private readonly DbItemBuilder<Room> roomBuilder;
        /// <summary>
        /// Invoked once per execution, so each window gets the manager the factory returns at that
        /// time.
        /// </summary>
        private readonly System.Func<IfcExternalRoomAttributeManager> getExternalAttributesManager;
        private readonly IMessageBoxService messageBoxService;
        /// <summary>
        /// Passed through to the view model with externalItemColumnBuilderFactory: this one is
        /// typed for rooms, the other is the untyped IColumnBuilder used alongside the model items.
        /// </summary>
        private readonly IInjectionFactory<IColumnBuilder<Room>> roomColumnBuilderFactory;
        private readonly IInjectionFactory<IColumnBuilder> externalItemColumnBuilderFactory;

        public RoomMatchResultCommand(Mediator scope, GetMainWindow getMainWindow, IUserPermission userPermission, ISqlExecuter executer,
                                      IExternalDataSourceRegistry dataSourceRegistry, DbItemBuilder<Room> roomBuilder, 
                                      System.Func<IfcExternalRoomAttributeManager> getExternalAttributesManager,
                                      IMessageBoxService messageBoxService,
                                      IInjectionFactory<IColumnBuilder<Room>> roomColumnBuilderFactory,
                                      IInjectionFactory<IColumnBuilder> externalItemColumnBuilderFactory)
                                : base(scope)
        {
            this.getMainWindow = getMainWindow;
            this.userPermission = userPermission;
            this.executer = executer;
            this.roomBuilder = roomBuilder;
            this.getExternalAttributesManager = getExternalAttributesManager;
            this.messageBoxService = messageBoxService;
            this.roomColumnBuilderFactory = roomColumnBuilderFactory;
            this.externalItemColumnBuilderFactory = externalItemColumnBuilderFactory;
            this.dataSourceRegistry = dataSourceRegistry;

            // The text is read once here rather than on each access, as the get-only property
            // cannot be reassigned.
            this.Title = Language.GetLang("LANG_ROOM_MATCH_RESULT");
            RefreshCanExecuteWhen(this.dataSourceRegistry.ConnectionChanged);
        }

        public override string Title { get; }

        protected override bool CanExecuteCore(object parameter)
        {
            // Requires a connection and RoomRights at or below PermissionLevel.Read in the enum's
            // ordering; GetMinimumPermissions lists a separate read-room check.
            return dataSourceRegistry.IsConnected && userPermission.RoomRights <= PermissionLevel.Read;
        }

        protected override void ExecuteCore(object parameter)
        {
            var dataSource = dataSourceRegistry.GetCurrent();

            // Items and attribute configuration come from the same handler, so the manager and the
            // view model share one configuration.
            var externalObjectHandler = dataSource.GetObjectHandler<Room, IExternalRoom>();
            var externalItems = externalObjectHandler.GetExternalItems();
            var attributeConfiguration = externalObjectHandler.AttributeConfiguration;

            // dataSource.Name goes to the manager, and the manager's ExternalLinkedApplicationName
            // is passed on to the view model below.
            var manager = new SyncManager<IExternalRoom, Room>(attributeConfiguration, userPermission, executer, messageBoxService, dataSource.Name);
            // Room columns room_func_no and name are listed with the model's GlobalId, Name and
            // Description keys, each built by IfcConfigKey.ToKey. The same string constant and
            // null argument are passed as in the system match command.
            var viewModel = new SyncFilterResultViewModelBase<IExternalRoom, Room>(attributeConfiguration,
                                                                                   manager,
                                                                                   externalItems,
                                                                                   roomBuilder,
                                                                                   new List<string> { "room_func_no", "name" },
                                                                                   new List<string> { IfcConfigKey.ToKey("GlobalId"),
                                                                                           IfcConfigKey.ToKey("Name"),
                                                                                           IfcConfigKey.ToKey("Description") },
                                                                                   getExternalAttributesManager(),
                                                                                   "IfcSystemSyvaro",
                                                                                   null,
                                                                                   manager.ExternalLinkedApplicationName,
                                                                                   roomColumnBuilderFactory,
                                                                                   externalItemColumnBuilderFactory);

            // The window is owned by the main application and shown modally with the result of
            // getMainWindow as its owner.
            var window = new SyncFilterResultWindow(OwnerType.MainApplication) { DataContext = viewModel };
            DialogHelper.ShowModal(window, getMainWindow());
        }

        /// <summary>
        /// One static check: read rights on rooms.
        /// </summary>
        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>
            {
                new HasAtLeastReadRoomPermission(userPermission)
            };
        }
    }
}
