/*
 * Exports the current project into a new IFC file. The command is available only when an IFC data
 * source is registered but not connected. On execution it offers to save pending changes, asks for
 * a target .ifc path, creates a new IFC file in the data source, and runs IfcProjectExport inside
 * a progress dialog. A cancelled export closes the data source, while a completed one notifies the
 * room object handler and saves to the chosen file. In both cases FireConnectionChanged is raised
 * last, so commands bound to ConnectionChanged refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Dialogs;
using Frontend.Controls.WPF.Progress;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Services;
using Integration.Concepts.ConnectionStatus;
using Integration.Ifc;
using Languages;

namespace Desktop.Ifc.Commands
{
    public class ExportIfcCommand : DesktopCommand
    {
        private readonly IExternalDataSourceRegistry dataSourceRegistry;
        private readonly IfcProjectExport exporter;
        private readonly Func<IIfcFileStatus> fileStatusFunc;
        private readonly IMessageBoxService messageBoxService;
        private readonly SaveFileDialogService saveFileDialogService;

        public ExportIfcCommand(Mediator scope, IExternalDataSourceRegistry dataSourceRegistry, IfcProjectExport exporter, Func<IIfcFileStatus> fileStatusFunc, IMessageBoxService messageBoxService,
            SaveFileDialogService saveFileDialogService) : base(scope)
        {
            this.dataSourceRegistry = dataSourceRegistry;
            this.exporter = exporter;
            this.fileStatusFunc = fileStatusFunc;
            this.messageBoxService = messageBoxService;
            this.saveFileDialogService = saveFileDialogService;
            RefreshCanExecuteWhen(this.dataSourceRegistry.ConnectionChanged);
        }

        public override string Title => Language.GetLang("LANG_EXPORT");

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return EmptyPermissionChecks;
        }

        protected override bool CanExecuteCore(object parameter)
        {
            var datasource = GetDataSource();
            // Comparing the nullable result with false makes a missing source count as disabled:
            // null == false evaluates to false.
            return datasource?.IsConnected == false;
        }

        protected override void ExecuteCore(object parameter)
        {
            var dataSource = GetDataSource();

            if (dataSource == null) return;

            if (dataSource.IsConnected && fileStatusFunc().IfcFileHasChanged)
            {
                var save = messageBoxService.Confirm(
                    Language.GetLang("LANG_CONFIRM_SAVING_IFC_MODEL_BEFORE_CLOSING_CONNECTION"),
                    string.Empty);
                if (save) dataSource.SaveConfirm();
            }

            var selectedFile = saveFileDialogService.ShowSaveFileDialog(new SaveFileDialogArgs
            {
                Filter = "IFC STEP P21|*.ifc",
                DefaultExt = "*.ifc",
                AddExtension = true,
                FilterIndex = 1,
                Title = Language.GetLang("LANG_SAVE")
            });

            // Only an explicit false result returns here.
            if (selectedFile.Result == false) return;
            // The new file is created before the export runs, and it is saved under the selected
            // name only after the export completes.
            dataSource.NewIfcFile();

            // ProgressDialog.Current is read inside the lambda, so the exporter receives the
            // dialog that is running it.
            var result = Frontend.Controls.WPF.Progress.ProgressDialog.Execute(Title,
                () => exporter.ExportProject(Frontend.Controls.WPF.Progress.ProgressDialog.Current),
                new ProgressDialogSettings(false, true, false));

            if (result.Cancelled)
            {
                dataSource.Close();
            }
            else
            {
                // The room handler is told about the changed source before the file is written.
                dataSource.GetObjectHandler<Domain.Room, Integration.Concepts.ExternalDataSources.Rooms.IExternalRoom>().OnDataSourceChanged();
                dataSource.Save(selectedFile.FileName);
            }

            dataSource.FireConnectionChanged();
        }

        /// <summary>
        /// Returns the first registered IIfcDataSource, or null when none exists. CanExecuteCore
        /// and ExecuteCore both use it to find the same source.
        /// </summary>
        private IIfcDataSource GetDataSource()
        {
            return dataSourceRegistry.GetAvailableDataSources().FirstOrDefault(ds => ds is IIfcDataSource) as IIfcDataSource;
        }
    }
}
