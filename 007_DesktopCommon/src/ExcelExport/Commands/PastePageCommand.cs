/*
 * Pastes the page held in the selection's clipboard into the selected editable export. ExecuteCore
 * saves a new export first, then creates and saves a copy of the page placed after the export's
 * last page. Next it copies every data source that getDataSources returns for the clipboard page.
 * A second pass rewires references between the copied data sources to their new ids. The page goes
 * out through pageCopied, and each data source copy through dataSourceCopied.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.ExcelExport.ViewModels;
using Domain;
using Frontend.Infrastructure.Notification;
using Infrastructure.Data;
using Languages;
using Infrastructure.Notification;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;

namespace Desktop.Common.ExcelExport.Commands
{
    internal class PastePageCommand : DesktopCommand
    {
        private readonly PageOrderingHelper pageOrderingHelper;
        private readonly IDataSourceSelectionProvider selection;
        private readonly IDbItemPersisterFactory persisterFactory;
        private readonly WeakEvent<ExcelExportPage> pageCopied;
        private readonly WeakEvent<ExcelExportDataSource> dataSourceCopied;
        /// <summary>
        /// Supplies the data sources of a page; for the clipboard page, its result decides what
        /// gets copied.
        /// </summary>
        private readonly System.Func<ExcelExportPage, IEnumerable<ExcelExportDataSource>> getDataSources;

        public PastePageCommand(Mediator scope, ISqlExecuter sqlExecuter, IDataSourceSelectionProvider selection,
            IDbItemPersisterFactory persisterFactory, WeakEvent<ExcelExportPage> pageCopied,
            WeakEvent<ExcelExportDataSource> dataSourceCopied,
            System.Func<ExcelExportPage, IEnumerable<ExcelExportDataSource>> getDataSources) : base(scope)
        {
            pageOrderingHelper = new PageOrderingHelper(sqlExecuter);

            this.selection = selection;
            this.pageCopied = pageCopied;
            this.dataSourceCopied = dataSourceCopied;
            this.getDataSources = getDataSources;
            this.persisterFactory = persisterFactory;
        }

        public override string Title => Language.GetLang("LANG_PASTE");

        protected override bool CanExecuteCore(object parameter)
        {
            return selection.Export != null && selection.Export.IsEditable && selection.PageInClipboard != null;
        }

        protected override void ExecuteCore(object parameter)
        {
            var exportService = persisterFactory.Get<Domain.ExcelExport>();

            var exportInSelection = this.selection.Export;
            // A new export needs an Id before the pasted page can point at it.
            if (exportInSelection.IsNew)
            {
                exportService.Save(exportInSelection);
            }
            var pageInClipboard = selection.PageInClipboard;
            var newPage = this.CopyPage(pageInClipboard, exportInSelection);

            this.pageCopied.Fire(newPage);

            // Pairs each source data source (Key) with its copy (Value), so references can be
            // remapped once every copy has an id.
            var copies = new List<KeyValuePair<ExcelExportDataSource, ExcelExportDataSource>>();
            // ToList fixes the list of sources before any new data sources are saved.
            foreach (var clonedDataSource in getDataSources(pageInClipboard).ToList())
            {
                var newDataSource = CopyDataSource(clonedDataSource, newPage);

                copies.Add(new KeyValuePair<ExcelExportDataSource, ExcelExportDataSource>(clonedDataSource, newDataSource));
            }

            var dsService = persisterFactory.Get<ExcelExportDataSource>();
            foreach (var copy in copies)
            {
                // Looks for a copied source whose old Id equals this copy's ReferenceDataSourceId.
                // Example: source 10 and an attribute source 11 that refers to 10 are copied as 20
                // and 21. Copy 21 still holds 10, so it matches the pair for 10 and its reference
                // is updated to 20.
                var referenced = copies.FirstOrDefault(c => c.Key.Id == copy.Value.ReferenceDataSourceId);
                // With no match, FirstOrDefault yields a default pair whose Value is null; the
                // copy then keeps its original reference and is not saved a second time.
                if (referenced.Value != null)
                {
                    copy.Value.ReferenceDataSourceId = referenced.Value.Id;
                    dsService.Save(copy.Value);
                }

                // Fired for every copy, remapped or not, once its reference is final.
                this.dataSourceCopied.Fire(copy.Value);
            }
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return DesktopCommand.EmptyPermissionChecks;
        }

        /// <summary>
        /// Adds a suffix to the sheet name, keeps the start row and column, and places the page
        /// after the target export's current last position. The page is saved before it is
        /// returned, so the copied data sources can use its Id.
        /// </summary>
        private ExcelExportPage CopyPage(ExcelExportPage original, Domain.ExcelExport toHostingExport)
        {
            var pageService = persisterFactory.Get<ExcelExportPage>();

            var page = new ExcelExportPage
            {
                SheetName = original.SheetName + " - copy",
                ExcelExportId = toHostingExport.Id,
                StartingColumn = original.StartingColumn,
                StartingRow = original.StartingRow,
                Position = pageOrderingHelper.LastPageFor(toHostingExport.Id) + 1
            };
            pageService.Save(page);
            return page;
        }

        /// <summary>
        /// Copies the fields as they are, including ReferenceDataSourceId, which ExecuteCore may
        /// remap afterwards. The new record is saved at once, so its Id exists for that remapping.
        /// </summary>
        private ExcelExportDataSource CopyDataSource(ExcelExportDataSource original, ExcelExportPage toHostingPage)
        {
            var dsService = persisterFactory.Get<ExcelExportDataSource>();

            var dataSource = new ExcelExportDataSource
            {
                TargetTypeName = original.TargetTypeName,
                ReferenceDataSourceId = original.ReferenceDataSourceId,
                ReferenceColumn = original.ReferenceColumn,
                Columns = original.Columns,
                PageId = toHostingPage.Id,
                Page = toHostingPage,
                IsAttribute = original.IsAttribute,
                Filter = original.Filter,
                Name = original.Name
            };
            dsService.Save(dataSource);
            return dataSource;
        }
    }
}
