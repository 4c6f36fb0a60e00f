/*
 * Command that saves the IFC model. It is enabled only while connected and while the current data
 * source is an IfcEngineDataSource, and it refreshes when the connection changes.
 */
using Desktop.Common.Commands;
using Frontend.Infrastructure.Notification;
using Integration.Concepts.ConnectionStatus;
using Integration.Ifc;
using Languages;
using System.Collections.Generic;
using System.Linq;

namespace Desktop.Ifc.Commands
{
    public class SaveBimCommand : DesktopCommand
    {
        private readonly IExternalDataSourceRegistry dataSourceRegistry;

        public SaveBimCommand(Mediator scope, IExternalDataSourceRegistry dataSourceRegistry) : base(scope)
        {
            this.dataSourceRegistry = dataSourceRegistry;
            RefreshCanExecuteWhen(this.dataSourceRegistry.ConnectionChanged);
        }

        public override string Title => Language.GetLang("LANG_SAVE");

        protected override bool CanExecuteCore(object parameter) =>
            dataSourceRegistry.IsConnected && dataSourceRegistry.GetCurrent() is IfcEngineDataSource;

        protected override void ExecuteCore(object parameter)
        {
            // The save goes to the first available IIfcDataSource, which need not be the current
            // source; when there is none, the null-conditional call does nothing.
            var source = dataSourceRegistry.GetAvailableDataSources().FirstOrDefault(ds => ds is IIfcDataSource);
            (source as IIfcDataSource)?.SaveConfirm();
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() => EmptyPermissionChecks;
    }
}
