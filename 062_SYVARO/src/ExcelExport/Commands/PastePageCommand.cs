/*
 * Pastes the page held in the selection's clipboard into the selected export as a new last page,
 * along with copies of its data sources. The export is saved first if it is new, so that its id
 * can be used. CopyPage and CopyDataSource build and save fresh objects from the original's
 * values. After each save the matching event fires, first for the page and then once per data
 * source.
 */
using Desktop.Common.Commands;
using Domain;
using Frontend.Infrastructure.Notification;
using Infrastructure.Notification;
using Torvoza.Galtenix.Language;
using System.Collections.Generic;
using System.Linq;
using SYVARO.ExcelExport.Domain.ExcelExport;
using ExcelExportDataSource = SYVARO.ExcelExport.Domain.ExcelExport.ExcelExportDataSource;
using SYVARO.ExcelExport.ViewModels;

namespace SYVARO.ExcelExport.Commands
{
    internal class PastePageCommand : DesktopCommand
    {
        private readonly IDataSourceSelectionProvider selection;
        private readonly WeakEvent<global::Domain.ExcelExportPage> pageCopied;
        private readonly WeakEvent<ExcelExportDataSource> dataSourceCopied;
        /// <summary>
        /// Supplies the data sources of a page; the command reads the original page's sources
        /// through it.
        /// </summary>
        private readonly System.Func<global::Domain.ExcelExportPage, IEnumerable<ExcelExportDataSource>> getDataSources;

        public PastePageCommand(
            Mediator scope,
            IDataSourceSelectionProvider selection,
            WeakEvent<global::Domain.ExcelExportPage> pageCopied,
            WeakEvent<ExcelExportDataSource> dataSourceCopied,
            System.Func<global::Domain.ExcelExportPage, IEnumerable<ExcelExportDataSource>> getDataSources)
            : base(scope)
        {
            this.selection = selection;
            this.pageCopied = pageCopied;
            this.dataSourceCopied = dataSourceCopied;
            this.getDataSources = getDataSources;
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_PASTE"); }
        }

        protected override bool CanExecuteCore(object parameter)
        {
            // Needs an editable export and a page in the clipboard; no selected page is required,
            // and unlike the other editing commands there is no unsaved-edits check.
            return selection.Export != null
                && selection.Export.IsEditable
                && selection.PageInClipboard != null;
        }

        protected override void ExecuteCore(object parameter)
        {
            var hostingExport = selection.Export;

            // The copied page takes the export's Id, so a new export is stored first.
            if (hostingExport.IsNew)
            {
                var persister = new DbItemPersister<Domain.ExcelExport.ExcelExport>();
                persister.Save(hostingExport);
            }

            var original = selection.PageInClipboard;
            var copy = CopyPage(original, hostingExport);
            pageCopied.Fire(copy);

            // The sources are materialized with ToList before any copy is saved.
            foreach (var originalDataSource in getDataSources(original).ToList())
            {
                var dataSourceCopy = CopyDataSource(originalDataSource, copy);
                dataSourceCopied.Fire(dataSourceCopy);
            }
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return EmptyPermissionChecks;
        }

        private static global::Domain.ExcelExportPage CopyPage(global::Domain.ExcelExportPage original, Domain.ExcelExport.ExcelExport toHostingExport)
        {
            var copy = new global::Domain.ExcelExportPage
            {
                // The sheet name gets the suffix " - copy". Position is the export's highest
                // position plus one, for example 5 when pages hold 1 to 4, which puts the copy
                // last.
                SheetName = original.SheetName + " - copy",
                ExcelExportId = toHostingExport.Id,
                StartingColumn = original.StartingColumn,
                StartingRow = original.StartingRow,
                Position = PageOrderingHelper.LastPageFor(toHostingExport.Id) + 1,
            };
            var persister = new DbItemPersister<global::Domain.ExcelExportPage>();
            persister.Save(copy);

            return copy;
        }

        private static ExcelExportDataSource CopyDataSource(ExcelExportDataSource original, global::Domain.ExcelExportPage toHostingPage)
        {
            // ReferenceDataSourceId and ReferenceColumn are kept as they are, so a copied
            // attribute source refers to the same data source as the original; Columns and Filter
            // are assigned from the original's properties.
            var copyDataSource = new ExcelExportDataSource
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

            var persister = new DbItemPersister<ExcelExportDataSource>();
            persister.Save(copyDataSource);

            return copyDataSource;
        }
    }
}
