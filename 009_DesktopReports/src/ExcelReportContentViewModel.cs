using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Toolbar.Controls;
using Desktop.Reports.Events;
using Desktop.Reports.ExcelExport.Commands;
using Desktop.Reports.ExcelExport.ViewModels;
using Desktop.Reports.Toolbar;
using Domain;
using Domain.Services.ExcelExports;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;
using Infrastructure.ORM.Persistence;

namespace Desktop.Reports
{
    /// <summary>
    /// Page of the selected Excel export (the twin of <see cref="PdfReportContentViewModel"/>): its
    /// texts and toolbar, the filter and columns of its first data source in
    /// <see cref="EditDataSourceVm"/>, and saving them (save, or save as a copy of the export).
    /// While it is open, <see cref="CurrentExcelContentViewModelDelegateManager"/> hands it out.
    /// </summary>
    public class ExcelReportContentViewModel : ReportDetailsViewModelBase
    {
        private readonly DataSourceConfigureViewModel editDataSourceVm;
        private readonly IMessenger messenger;
        private readonly IReportToolbarButtonsFactory toolbarButtonsFactory;
        private readonly IExcelReportService excelReportService;
        private readonly IDbItemPersisterFactory persisterFactory;
        private string name;
        private string description;
        private string status;
        private bool hasDataSource;

        public ExcelReportContentViewModel(
            Mediator scope,
            DataSourceConfigureViewModel editDataSourceVm,
            IMessenger messenger,
            IReportToolbarButtonsFactory toolbarButtonsFactory,
            ICommandFactory commandFactory,
            IExcelReportService excelReportService,
            IDbItemPersisterFactory persisterFactory) : base(scope)
        {
            this.editDataSourceVm = editDataSourceVm;
            this.messenger = messenger;
            this.toolbarButtonsFactory = toolbarButtonsFactory;
            this.excelReportService = excelReportService;
            this.persisterFactory = persisterFactory;

            var exportCommand = commandFactory.Create<ExportToExcelCommand>();
            GenerateReportCommand = new DelegateCommand(exportCommand.Execute, exportCommand.CanExecute);
            ToolbarMenuItems = new ObservableCollection<IToolbarButtonViewModel>();

            CurrentExcelContentViewModelDelegateManager.CurrentInstance = () => this;
            SubscribeToEvents();
            OnExportSelectionChanged(Scope.For<Domain.ExcelExport>().Selection.Get());
        }

        /// <summary>
        /// The filter and column editor of the export's first data source; null while the selected
        /// export has none (or none is selected).
        /// </summary>
        public DataSourceConfigureViewModel EditDataSourceVm => hasDataSource ? editDataSourceVm : null;

        public override ObservableCollection<IToolbarButtonViewModel> ToolbarMenuItems { get; }

        public override DelegateCommand GenerateReportCommand { get; }

        public override string Name
        {
            get => name;
            set
            {
                name = value;
                Notify(nameof(Name));
            }
        }

        public override string Description
        {
            get => description;
            set
            {
                description = value;
                Notify(nameof(Description));
            }
        }

        public override string Status
        {
            get => status;
            set
            {
                status = value;
                Notify(nameof(Status));
            }
        }

        public override string Icon => "ExcelIcon";

        private Domain.ExcelExport SelectedExport => Scope.For<Domain.ExcelExport>().Selection.Get().FirstOrDefault();

        /// <summary>
        /// An Excel export has no further page.
        /// </summary>
        public override ViewModelBase GoNext() => this;

        public override ViewModelBase GoBack() => this;

        public void OnClose()
        {
            UnsubscribeFromEvents();
            CurrentExcelContentViewModelDelegateManager.CurrentInstance = () => null;
        }

        private void SubscribeToEvents()
        {
            Scope.For<Domain.ExcelExport>().Selection.Changed.After += OnExportSelectionChanged;
            Scope.For<Domain.ExcelExport>().Edit.After += OnExportsEdited;

            messenger.SubscribeTo<SaveExportEvent>(e => OnSaveExport());
            messenger.SubscribeTo<SaveExportAsEvent>(e => OnSaveExportAs());
            messenger.SubscribeTo<RefreshExportEvent>(e => OnExportSelectionChanged(Scope.For<Domain.ExcelExport>().Selection.Get()));
        }

        private void UnsubscribeFromEvents()
        {
            Scope.For<Domain.ExcelExport>().Selection.Changed.After -= OnExportSelectionChanged;
            Scope.For<Domain.ExcelExport>().Edit.After -= OnExportsEdited;

            messenger.UnsubscribeFrom<SaveExportEvent>(this);
            messenger.UnsubscribeFrom<SaveExportAsEvent>(this);
            messenger.UnsubscribeFrom<RefreshExportEvent>(this);
        }

        /// <summary>
        /// Shows the first selected export and puts its first data source into the editor; a data
        /// source without a known target type can't be edited and leaves the editor empty.
        /// </summary>
        private void OnExportSelectionChanged(IList<Domain.ExcelExport> exports)
        {
            var export = exports.FirstOrDefault();
            Name = export?.Name ?? string.Empty;
            Description = export?.Description ?? string.Empty;
            Status = GetStatus(export);

            var dataSource = FirstDataSource(export);
            hasDataSource = dataSource?.TargetType != null;
            if (hasDataSource)
            {
                Scope.For<ExcelExportDataSource>().Selection.Set(dataSource);
                editDataSourceVm.Refresh();
            }
            Notify(nameof(EditDataSourceVm));

            GenerateReportCommand.RaiseCanExecuteChanged();
            RefreshToolBarMenu();
        }

        private void OnExportsEdited(IList<Domain.ExcelExport> exports)
        {
            var export = SelectedExport;
            if (export != null && exports.Any(e => e.Id == export.Id))
            {
                Name = export.Name;
                Description = export.Description;
                Status = GetStatus(export);
                RefreshToolBarMenu();
            }
        }

        /// <summary>
        /// Stores the edited filter and columns in the export's data source (only an editable export
        /// of the project is saved).
        /// </summary>
        private void OnSaveExport()
        {
            var export = SelectedExport;
            if (export == null || export is ExcelExport.BuiltInExcelExport || !export.IsEditable || EditDataSourceVm == null)
                return;

            var dataSource = EditDataSourceVm.GetUpdatedDataSource();
            Scope.For<Domain.ExcelExport>().Edit.Execute(export, e =>
            {
                if (!persisterFactory.Get<ExcelExportDataSource>().Save(dataSource))
                    return false;
                EditDataSourceVm.IsDirty = false;
                return true;
            });
        }

        /// <summary>
        /// Copies the export (pages and data sources), gives the copy's first data source the edited
        /// filter and columns, and selects the copy.
        /// </summary>
        private void OnSaveExportAs()
        {
            var export = SelectedExport;
            if (export == null)
                return;

            var copy = excelReportService.CopyExport(export);
            if (copy == null)
                return;

            var dataSource = FirstDataSource(copy);
            if (dataSource != null && EditDataSourceVm != null)
            {
                EditDataSourceVm.UpdateDataSource(dataSource);
                persisterFactory.Get<ExcelExportDataSource>().Save(dataSource);
            }

            Scope.For<Domain.ExcelExport>().Add.FireAfter(copy);
            Scope.For<Domain.ExcelExport>().Selection.Set(copy);
        }

        private static ExcelExportDataSource FirstDataSource(Domain.ExcelExport export)
        {
            return export?.Pages?.FirstOrDefault()?.DataSources?.FirstOrDefault();
        }

        /// <summary>
        /// "Created by X", followed by "[ Shared ]" for a shared export of the project; empty with
        /// no export.
        /// </summary>
        private static string GetStatus(Domain.ExcelExport export)
        {
            if (export == null)
                return string.Empty;

            var text = string.Empty;
            if (export.CreatedBy != null)
                text += Languages.Language.GetLang("LANG_CREATED_BY") + " " + export.CreatedBy.FullName + " ";

            if (export.Shared && !(export is ExcelExport.BuiltInExcelExport))
                text += "  [ " + Languages.Language.GetLang("LANG_SHARED") + " ]";

            return text;
        }

        private void RefreshToolBarMenu()
        {
            ToolbarMenuItems.Clear();
            ToolbarMenuItems.AddRange(toolbarButtonsFactory.GetToolbarButtons(SelectedExport));
        }
    }
}
