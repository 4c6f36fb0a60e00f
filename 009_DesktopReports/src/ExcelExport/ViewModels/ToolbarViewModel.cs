/*
 * Builds the Excel export editor's toolbar as one button view model per command. Each button is
 * created through the command factory, shares the same mediator scope, and evaluates CanExecute on
 * the UI thread. The first icon names the object acted on: ExcelIcon for exports and FileIcon for
 * pages and data sources. The second icon is the overlay for the action. Refresh raises
 * CanExecuteChanged on every button, so each command's enabled state is evaluated again.
 */
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.Toolbar.Controls;
using Desktop.Reports.ExcelExport.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;

namespace Desktop.Reports.ExcelExport.ViewModels
{
    public class ToolbarViewModel : ViewModelBase
    {
        public ToolbarViewModel(Mediator scope, ICommandFactory cmdFactory)
        {
            // AddExportCommand has no CanExecuteCore override, so this button's availability comes
            // from the base command.
            this.CreateExcelExport = new ToolbarButtonViewModel(scope,
                                                                cmdFactory.Create<AddExportCommand>(),
                                                                "ExcelIcon",
                                                                "AddIcon",
                                                                CanExecuteThread.UI);
            this.DeleteExcelExport = new ToolbarButtonViewModel(scope,
                                                                cmdFactory.Create<RemoveExcelReportCommand>(),
                                                                "ExcelIcon",
                                                                "DeleteOverlayIcon",
                                                                CanExecuteThread.UI);

            this.CopyExcelExport = new ToolbarButtonViewModel(scope,
                                                                cmdFactory.Create<CopyExportInAdvancedEditorCommand>(),
                                                                "ExcelIcon",
                                                                "CopyIcon",
                                                                CanExecuteThread.UI);

            // AddPageCommand is enabled when the selected export, or the export of the selected
            // page, is editable.
            this.CreateExcelExportPage = new ToolbarButtonViewModel(scope,
                                                                    cmdFactory.Create<AddPageCommand>(),
                                                                    "FileIcon",
                                                                    "AddIcon",
                                                                    CanExecuteThread.UI);
            this.CopyExcelExportPage = new ToolbarButtonViewModel(scope,
                                                                    cmdFactory.Create<CopyPageCommand>(),
                                                                    "FileIcon",
                                                                    "CopyIcon",
                                                                    CanExecuteThread.UI);
            this.PasteExcelExportPage = new ToolbarButtonViewModel(scope,
                                                                    cmdFactory.Create<PastePageCommand>(),
                                                                    "FileIcon",
                                                                    "PasteIcon",
                                                                    CanExecuteThread.UI);
            this.DeleteExcelExportPage = new ToolbarButtonViewModel(scope,
                                                                    cmdFactory.Create<RemovePageCommand>(),
                                                                    "FileIcon",
                                                                    "DeleteOverlayIcon",
                                                                    CanExecuteThread.UI);

            // The up and down buttons share FileIcon and differ only in their overlays, UpIcon and
            // DownIcon.
            this.MoveUpExcelExportPage = new ToolbarButtonViewModel(scope,
                                                                     cmdFactory.Create<MovePageUpCommand>(),
                                                                     "FileIcon",
                                                                     "UpIcon",
                                                                     CanExecuteThread.UI);
            this.MoveDownExcelExportPage = new ToolbarButtonViewModel(scope,
                                                                     cmdFactory.Create<MovePageDownCommand>(),
                                                                     "FileIcon",
                                                                     "DownIcon",
                                                                     CanExecuteThread.UI);


            // AddDataSourceCommand is enabled when the selected page, or the page of the selected
            // data source, is editable.
            this.AddDataSource = new ToolbarButtonViewModel(scope,
                                                            cmdFactory.Create<AddDataSourceCommand>(),
                                                            "FileIcon",
                                                            "AddIcon",
                                                            CanExecuteThread.UI);
            // This uses the same icon pair as AddDataSource, so the two data-source buttons cannot
            // be told apart by icons alone. Its command additionally requires a page selection
            // with a positive Id.
            this.AddAttributesDataSource = new ToolbarButtonViewModel(scope,
                                                            cmdFactory.Create<AddAttributesDataSourceCommand>(),
                                                            "FileIcon",
                                                            "AddIcon",
                                                            CanExecuteThread.UI);
            // Shares DeleteOverlayIcon with the export and page delete buttons; only the base icon
            // distinguishes them.
            this.DeleteDataSource = new ToolbarButtonViewModel(scope,
                                                            cmdFactory.Create<RemoveDataSourceCommand>(),
                                                            "FileIcon",
                                                            "DeleteOverlayIcon",
                                                            CanExecuteThread.UI);

            // An empty overlay string is passed, so this button has only the base ExcelIcon.
            this.ExportToExcelCommand = new ToolbarButtonViewModel(scope,
                                                        cmdFactory.Create<ExportToExcelCommand>(),
                                                        "ExcelIcon",
                                                        string.Empty,
                                                        CanExecuteThread.UI);
        }

        //Excel Export Skeleton
        public ToolbarButtonViewModel CreateExcelExport { get; }
        /// <summary>
        /// Copy and delete follow the create button here, although the constructor builds delete
        /// before copy.
        /// </summary>
        public ToolbarButtonViewModel CopyExcelExport { get; }
        public ToolbarButtonViewModel DeleteExcelExport { get; }

        //Export Page
        public ToolbarButtonViewModel CreateExcelExportPage { get; }
        public ToolbarButtonViewModel CopyExcelExportPage { get; }
        public ToolbarButtonViewModel PasteExcelExportPage { get; }
        public ToolbarButtonViewModel DeleteExcelExportPage { get; }

        public ToolbarButtonViewModel MoveUpExcelExportPage { get; }
        public ToolbarButtonViewModel MoveDownExcelExportPage { get; }

        //DataSource
        public ToolbarButtonViewModel AddDataSource { get; }
        /// <summary>
        /// Holds the button built on AddAttributesDataSourceCommand.
        /// </summary>
        public ToolbarButtonViewModel AddAttributesDataSource { get; }
        public ToolbarButtonViewModel DeleteDataSource { get; }


        /// <summary>
        /// Holds the toolbar button for ExportToExcelCommand, not the command itself.
        /// </summary>
        public ToolbarButtonViewModel ExportToExcelCommand { get; }

        /// <summary>
        /// A new list is built on each read from the current property values. Every button property
        /// is included, so Refresh reaches them all; MoveDown comes before MoveUp, which only
        /// affects the order of notifications.
        /// </summary>
        private IEnumerable<ToolbarButtonViewModel> buttons => new List<ToolbarButtonViewModel>
        {
            this.CreateExcelExport,
            this.CopyExcelExport,
            this.DeleteExcelExport,

            this.CreateExcelExportPage,
            this.CopyExcelExportPage,
            this.PasteExcelExportPage,
            this.DeleteExcelExportPage,

            this.MoveDownExcelExportPage,
            this.MoveUpExcelExportPage,

            this.AddDataSource,
            this.AddAttributesDataSource,
            this.DeleteDataSource,

            this.ExportToExcelCommand
        };

        public void Refresh()
        {
            // Every button raises CanExecuteChanged in list order.
            this.buttons.ForEach(x => x.RaiseCanExecuteChanged());
        }
    }
}
