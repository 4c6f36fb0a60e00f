/*
 * Opens a modal window that lists how the project's systems match the systems of the connected
 * external model. Each execution builds a SystemMapperBuilder for the project and gets the system
 * object handler of the current data source, along with its external items and attribute
 * configuration. These go with a SyncManager into a SyncFilterResultViewModelBase, shown in a
 * SyncFilterResultWindow over the main window. The enabled state refreshes whenever the connection
 * changes.
 */
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Sync;
using Domain;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Services;
using Infrastructure.Data;
using Infrastructure.ORM;
using Integration.Concepts.ConnectionStatus;
using Integration.Concepts.ExternalDataSources.Systems;
using Integration.Desktop;
using Integration.Ifc;
using Integration.Ifc.Systems;
using Languages;
using System.Collections.Generic;

namespace Desktop.Ifc.Commands
{
    public class SystemMatchResultCommand : DesktopCommand
    {
        private readonly GetMainWindow getMainWindow;
        private readonly ISqlExecuter executer;
        private readonly IUserPermission currentUser;
        private readonly IExternalDataSourceRegistry dataSourceRegistry;
        /// <summary>
        /// Invoked on each execution, so every window receives the manager the factory returns at
        /// that time.
        /// </summary>
        private readonly System.Func<IfcExternalSystemAttributeManager> getExternalAttributeManager;
        private readonly IInjectionFactory<IColumnBuilder<Domain.System>> systemColumnBuilderFactory;
        private readonly IInjectionFactory<IColumnBuilder> externalItemColumnBuilderFactory;
        private readonly IMessageBoxService messageBoxService;
        /// <summary>
        /// Used only to build the SystemMapperBuilder at execution time.
        /// </summary>
        private readonly IProject project;

        public SystemMatchResultCommand(Mediator scope, GetMainWindow getMainWindow, ISqlExecuter executer, IUserPermission currentUser,
                                        IExternalDataSourceRegistry dataSourceRegistry, System.Func<IfcExternalSystemAttributeManager> getExternalAttributeManager,
                                        IInjectionFactory<IColumnBuilder<Domain.System>> systemColumnBuilderFactory,
                                        IInjectionFactory<IColumnBuilder> externalItemColumnBuilderFactory, IMessageBoxService messageBoxService, IProject project)
                                 : base(scope)
        {
            this.getMainWindow = getMainWindow;
            this.executer = executer;
            this.dataSourceRegistry = dataSourceRegistry;
            this.currentUser = currentUser;
            this.getExternalAttributeManager = getExternalAttributeManager;
            this.systemColumnBuilderFactory = systemColumnBuilderFactory;
            this.externalItemColumnBuilderFactory = externalItemColumnBuilderFactory;
            this.messageBoxService = messageBoxService;
            this.project = project;
            RefreshCanExecuteWhen(this.dataSourceRegistry.ConnectionChanged);
        }

        /// <summary>
        /// Looked up on each access, unlike the room match command, which fixes its title in the
        /// constructor.
        /// </summary>
        public override string Title => Language.GetLang("LANG_SYSTEM_MATCH_RESULT");

        protected override bool CanExecuteCore(object parameter)
        {
            // Enabled with a connection and SystemRights at or below PermissionLevel.Read in the
            // enum's ordering; GetMinimumPermissions separately lists a read-system check.
            return dataSourceRegistry.IsConnected && currentUser.SystemRights <= PermissionLevel.Read;
        }

        protected override void ExecuteCore(object parameter)
        {
            // Built on each execution from the mapper instance for Domain.System, the SQL executer
            // and the project, rather than injected like the room command's builder.
            var dbItemBuilder = new SystemMapperBuilder(DbItemMapperManager.GetInstance<Domain.System>(), executer, project);

            var dataSource = dataSourceRegistry.GetCurrent();

            // Handler, items and configuration all come from one data source, so the manager and
            // the view model work on the same configuration.
            var externalObjectHandler = dataSource.GetObjectHandler<Domain.System, IExternalSystem>();
            var externalItems = externalObjectHandler.GetExternalItems();
            var attributeConfiguration = externalObjectHandler.AttributeConfiguration;

            // currentUser and dataSource.Name go to the manager; its ExternalLinkedApplicationName
            // is passed on to the view model.
            var manager = new SyncManager<IExternalSystem, Domain.System>(attributeConfiguration, currentUser, executer, messageBoxService, dataSource.Name);
            // System columns number, name and run_no are listed with the model's GlobalId, Name
            // and Description keys, each made by IfcConfigKey.ToKey. The remaining arguments match
            // the room match command apart from the system-typed column builder factory.
            var viewModel = new SyncFilterResultViewModelBase<IExternalSystem, Domain.System>(attributeConfiguration,
                                                                                              manager,
                                                                                              externalItems,
                                                                                              dbItemBuilder,
                                                                                              new List<string> { "number", "name", "run_no" },
                                                                                              new List<string> { IfcConfigKey.ToKey("GlobalId"),
                                                                                                  IfcConfigKey.ToKey("Name"),
                                                                                                  IfcConfigKey.ToKey("Description") },
                                                                                              getExternalAttributeManager(),
                                                                                              "IfcSystemSyvaro",
                                                                                              null,
                                                                                              manager.ExternalLinkedApplicationName,
                                                                                              systemColumnBuilderFactory,
                                                                                              externalItemColumnBuilderFactory);

            // The window is owned by the main application and shown modally with the result of
            // getMainWindow as its owner.
            var window = new SyncFilterResultWindow(OwnerType.MainApplication) { DataContext = viewModel };
            DialogHelper.ShowModal(window, getMainWindow());
        }

        /// <summary>
        /// One static check: read rights on systems.
        /// </summary>
        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>
            {
                new HasAtLeastReadSystemPermission(currentUser),
            };
        }
    }
}
