/*
 * Duplicates the selected export together with its pages and their data sources. It reuses the
 * loaded objects: each is flagged IsNew and saved again, which writes it as a new record. Its
 * parent reference is then pointed at the new parent. Old ids are kept in locals because the save
 * gives the objects new ids. Afterwards the selected export object stands for the copy, and that
 * object is what the handler event receives.
 */
using System.Linq;
using System.Windows;
using Desktop.Common.Commands;
using Domain;
using Frontend.Infrastructure.Notification;
using Infrastructure.Notification;
using Infrastructure.ORM.Persistence;
using Torvoza.Galtenix.ORM;
using Torvoza.Galtenix.Language;
using SYVARO.ExcelExport.Domain.ExcelExport;
using SYVARO.ExcelExport.ViewModels;

namespace SYVARO.ExcelExport.Commands
{
    public class CopyExportCommand : DesktopCommand
    {
        private readonly IDataSourceSelectionProvider selection;
        private readonly WeakEvent<Domain.ExcelExport.ExcelExport> handler;
        private readonly System.Func<bool> isDetailDirty;

        /// <summary>
        /// The title is read once, when the command is created.
        /// </summary>
        public override string Title { get; } = Language.GetLang("LANG_COPY");

        public CopyExportCommand(Mediator scope, IDataSourceSelectionProvider selection, WeakEvent<Domain.ExcelExport.ExcelExport> handler, System.Func<bool> isDetailDirty)
            : base(scope)
        {
            this.selection = selection;
            this.handler = handler;
            this.isDetailDirty = isDetailDirty;
        }

        protected override System.Collections.Generic.IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return EmptyPermissionChecks;
        }

        protected override bool CanExecuteCore(object parameter)
        {
            // Copying needs only a selected export; unlike deleting, it does not require the
            // export to be editable.
            return selection.Export != null;
        }

        protected override void ExecuteCore(object parameter)
        {
            if (isDetailDirty())
            {
                MessageBox.Show(Language.GetLang("LANG_NEED_TO_SAVE_CHANGES_FIRST"));
                return;
            }

            // Copy the Export
            var toCopy = selection.Export;

            // Hold old Export-Id
            var oldExportId = toCopy.Id;

            // Save as new Export
            toCopy.IsNew = true;
            // For an export named Sales the copy is named with the localized copy prefix, a space
            // and Sales.
            toCopy.Name = Language.GetLang("LANG_COPY_OF") + " " + toCopy.Name;
            new DbItemPersister<Domain.ExcelExport.ExcelExport>().Save(toCopy);

            // Select ExcelExportPages that logically belong to the copied Export

            // Gather Pages from oldExportId and their Datasources
            var persister = new DbItemPersister<ExcelExportPage>();
            var excelExportDataSourcePersister = new DbItemPersister<ExcelExportDataSource>();

            // The query is deferred: pages are loaded and filtered when the loop enumerates it.
            // The filter uses oldExportId because toCopy.Id now holds the copy's id.
            var oldPages = DbItemMapperBuilder.Create<ExcelExportPage>().GetAllItems()
                .Where(p => p.ExcelExportId == oldExportId);

            foreach (var oldPage in oldPages)
            {
                // Store the id to query later
                var oldPageId = oldPage.Id;

                // Copy the Page with new Id
                oldPage.IsNew = true;
                // After the export save toCopy.Id is the copy's id, so the page is attached to the
                // copy rather than the original.
                oldPage.ExcelExportId = toCopy.Id;
                persister.Save(oldPage);

                // ... and the datasources belonging to the copied one with new Ids below the new page.
                var oldDataSources = DbItemMapperBuilder.Create<ExcelExportDataSource>().GetAllItems()
                    .Where(d => d.PageId == oldPageId);

                foreach (var oldDataSource in oldDataSources)
                {
                    oldDataSource.IsNew = true;
                    oldDataSource.PageId = oldPage.Id;
                    excelExportDataSourcePersister.Save(oldDataSource);
                }
            }

            // Pages and data sources are all stored before listeners hear about the copy.
            handler.Fire(toCopy);
        }
    }
}
