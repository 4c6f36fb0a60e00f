/*
 * Toolbar for editing Excel exports, with one ToolbarButtonViewModel per action on exports, pages
 * and data sources. Each button wraps a command that shares one notifier. Most commands also
 * receive this object as their selection provider, the isDetailDirty check, and the WeakEvent they
 * raise when done. The owner calls SetSelection whenever the selected export, page or data source
 * changes, which makes every button recheck whether it can run. Copying a page stores it in
 * PageInClipboard, where the paste command can reach it through the provider.
 */
using System;
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.ExcelExport.Commands;
using Desktop.Common.Toolbar.Controls;
using Domain;
using Frontend.WPF.ViewModel;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.Notification;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;

namespace Desktop.Common.ExcelExport.ViewModels {
    using ExcelExport = Domain.ExcelExport;


    /// <summary>
    /// The toolbar for editing Excel exports.
    /// </summary>
    public class ToolbarViewModel : ViewModelBase, IDataSourceSelectionProvider {
        private readonly ISqlExecuter sqlExecuter;
        private readonly IDbItemMapperBuilderFactory builderFactory;
        private readonly IDbItemPersisterFactory persisterFactory;

        public WeakEvent<ExcelExport> ExportCreated { get; set; } = new WeakEvent<ExcelExport>();
        public WeakEvent<ExcelExport> ExportDeleted { get; set; } = new WeakEvent<ExcelExport>();
        public WeakEvent<ExcelExport> ExportCopied { get; set; } = new WeakEvent<ExcelExport>();
        public WeakEvent<ExcelExportPage> ExportPageCreated { get; set; } = new WeakEvent<ExcelExportPage>();
        public WeakEvent<ExcelExportPage> ExportPageCopied { get; set; } = new WeakEvent<ExcelExportPage>();
        public WeakEvent<ExcelExportPage> ExportPageDeleted { get; set; } = new WeakEvent<ExcelExportPage>();
        public WeakEvent<ExcelExportDataSource> DataSourceCreated { get; set; } = new WeakEvent<ExcelExportDataSource>();
        public WeakEvent<ExcelExportDataSource> DataSourceDeleted { get; set; } = new WeakEvent<ExcelExportDataSource>();
        /// <summary>
        /// This is a WeakEvent property, not a method. It is handed only to the move-up and
        /// move-down page commands.
        /// </summary>
        public WeakEvent<ExcelExportPage> Refresh { get; set; } = new WeakEvent<ExcelExportPage>();

        public ToolbarViewModel(ISqlExecuter sqlExecuter, IDbItemMapperBuilderFactory builderFactory, IDbItemPersisterFactory persisterFactory, Func<bool> isDetailDirty, Func<ExcelExportPage, IEnumerable<ExcelExportDataSource>> getPageDataSources) {
            // A single Mediator is created here and shared by every button and command of this
            // toolbar.
            var notifier = new Frontend.Infrastructure.Notification.Mediator("Excel dialog");

            this.builderFactory = builderFactory;
            this.persisterFactory = persisterFactory;
            this.sqlExecuter = sqlExecuter;

            // Every button evaluates CanExecute with CanExecuteThread.Background, and the two icon
            // names describe what the button acts on and what it does. AddExportCommand is the
            // only command that does not receive this object as the provider.
            CreateExcelExport = new ToolbarButtonViewModel(notifier, new AddExportCommand(notifier, this.persisterFactory, ExportCreated, isDetailDirty), "ExcelIcon", "AddIcon", CanExecuteThread.Background);
            DeleteExcelExport = new ToolbarButtonViewModel(notifier, new RemoveExportCommand(notifier, this, this.persisterFactory, ExportDeleted, isDetailDirty), "ExcelIcon", "DeleteIcon", CanExecuteThread.Background);
            CopyExcelExport = new ToolbarButtonViewModel(notifier, new CopyExportCommand(notifier, this, this.persisterFactory, this.builderFactory, ExportCopied, isDetailDirty), "ExcelIcon", "CopyIcon", CanExecuteThread.Background);
            
            CreateExcelExportPage = new ToolbarButtonViewModel(notifier, new AddPageCommand(notifier, this.sqlExecuter, this, this.persisterFactory, ExportPageCreated, isDetailDirty), "FileIcon", "AddIcon", CanExecuteThread.Background);
            CopyExcelExportPage = new ToolbarButtonViewModel(notifier, new CopyPageCommand(notifier, this, ExportPageCopied, isDetailDirty), "FileIcon", "CopyIcon", CanExecuteThread.Background);
            // Paste is the only command given getPageDataSources and not isDetailDirty. It raises
            // the same created events as adding a page and adding a data source.
            PasteExcelExportPage = new ToolbarButtonViewModel(notifier, new PastePageCommand(notifier, this.sqlExecuter, this, this.persisterFactory, ExportPageCreated, DataSourceCreated, getPageDataSources), "FileIcon", "PasteIcon", CanExecuteThread.Background);
            DeleteExcelExportPage = new ToolbarButtonViewModel(notifier, new RemovePageCommand(notifier, this, this.persisterFactory, ExportPageDeleted, isDetailDirty), "FileIcon", "DeleteIcon", CanExecuteThread.Background);
            MoveUpExcelExportPage = new ToolbarButtonViewModel(notifier, new MovePageUpCommand(notifier, this.sqlExecuter, this, Refresh, isDetailDirty), "FileIcon", "UpIcon", CanExecuteThread.Background);
            MoveDownExcelExportPage = new ToolbarButtonViewModel(notifier, new MovePageDownCommand(notifier, this.sqlExecuter, this, Refresh, isDetailDirty), "FileIcon", "DownIcon", CanExecuteThread.Background);
            
            AddDataSource = new ToolbarButtonViewModel(notifier, new AddDataSourceCommand(notifier, this, this.persisterFactory, DataSourceCreated, isDetailDirty), "FileIcon", "AddIcon", CanExecuteThread.Background);
            // Unlike the other commands, this one receives the data source persister directly from
            // the factory, along with the builder factory.
            AddAttributesDataSource = new ToolbarButtonViewModel(notifier, new AddAttributesDataSourceCommand(notifier, this, DataSourceCreated, isDetailDirty, this.builderFactory, this.persisterFactory.Get<ExcelExportDataSource>()), "FileIcon", "AddIcon", CanExecuteThread.Background);
            // Removing a data source, like paste and export, does not check whether the detail
            // view has unsaved changes.
            DeleteDataSource = new ToolbarButtonViewModel(notifier, new RemoveDataSourceCommand(notifier, this, this.persisterFactory, DataSourceDeleted), "FileIcon", "DeleteIcon", CanExecuteThread.Background);

            // The empty overlay icon name leaves this button with only the Excel icon. It is given
            // no event to raise.
            ExportToExcelCommand = new ToolbarButtonViewModel(notifier, new ExportToExcelCommand(notifier, this), "ExcelIcon", "", CanExecuteThread.Background);

            // Subscribed after the copy command already holds ExportPageCopied, so every copied
            // page is stored as the clipboard page.
            ExportPageCopied += x => PageInClipboard = x;
        }

        public ExcelExport Export {get; private set; }
        public ExcelExportPage Page {get; private set; }
        public ExcelExportPage PageInClipboard { get; private set; }
        public ExcelExportDataSource DataSource {get; private set; }
        public ToolbarButtonViewModel CreateExcelExport { get; private set; }
        public ToolbarButtonViewModel CopyExcelExport { get; private set; }
        public ToolbarButtonViewModel DeleteExcelExport { get; private set; }
        public ToolbarButtonViewModel CreateExcelExportPage { get; private set; }
        public ToolbarButtonViewModel CopyExcelExportPage { get; private set; }
        public ToolbarButtonViewModel PasteExcelExportPage { get; private set; }
        public ToolbarButtonViewModel DeleteExcelExportPage { get; private set; }
        public ToolbarButtonViewModel MoveUpExcelExportPage { get; private set; }
        public ToolbarButtonViewModel MoveDownExcelExportPage { get; private set; }
        public ToolbarButtonViewModel AddDataSource { get; private set; }
        public ToolbarButtonViewModel AddAttributesDataSource { get; private set; }
        public ToolbarButtonViewModel DeleteDataSource { get; private set; }
        public ToolbarButtonViewModel ExportToExcelCommand { get; private set; }

        /// <summary>
        /// A new list is built on each read. A button missing from this list is never refreshed by
        /// SetSelection, so any new button must be added here.
        /// </summary>
        private IEnumerable<ToolbarButtonViewModel> Buttons {
            get { return new List<ToolbarButtonViewModel> { CreateExcelExport, CopyExcelExport, DeleteExcelExport, CreateExcelExportPage, CopyExcelExportPage, PasteExcelExportPage, DeleteExcelExportPage, MoveDownExcelExportPage, MoveUpExcelExportPage, AddDataSource, AddAttributesDataSource, DeleteDataSource, ExportToExcelCommand }; }
        }

        public void SetSelection(ExcelExport export, ExcelExportPage page, ExcelExportDataSource dataSource) {
            Export = export;
            Page = page;
            DataSource = dataSource;
            // Runs after all three selection properties are assigned, so every command sees the
            // complete new selection when it rechecks CanExecute.
            Buttons.ForEach(x => x.RaiseCanExecuteChanged());
        }
    }
}
