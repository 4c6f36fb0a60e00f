/*
 * Duplicates the selected export together with its pages and their data sources. ExecuteCore
 * refuses to run while the detail view is dirty. It reuses the loaded objects themselves: each is
 * marked as new and pointed at its new parent before it is saved. The export is written first,
 * then each page, then that page's data sources. The weak event receives the copied export at the
 * end.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Desktop.Common.Commands;
using Desktop.Common.ExcelExport.ViewModels;
using Domain;
using Frontend.Infrastructure.Notification;
using Languages;
using Infrastructure.Notification;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;

namespace Desktop.Common.ExcelExport.Commands
{
    public class CopyExportCommand : DesktopCommand
    {
        private readonly IDataSourceSelectionProvider selection;
        private readonly IDbItemPersisterFactory persisterFactory;
        private readonly IDbItemMapperBuilderFactory builderFactory;
        private readonly WeakEvent<Domain.ExcelExport> handler;
        private readonly System.Func<bool> isDetailDirty;

        public override string Title { get; } = Language.GetLang("LANG_COPY");

        public CopyExportCommand(Mediator scope, IDataSourceSelectionProvider selection, IDbItemPersisterFactory persisterFactory, IDbItemMapperBuilderFactory builderFactory,
            WeakEvent<Domain.ExcelExport> handler, System.Func<bool> isDetailDirty) : base(scope)
        {
            this.selection = selection;
            this.handler = handler;
            this.isDetailDirty = isDetailDirty;
            this.builderFactory = builderFactory;
            this.persisterFactory = persisterFactory;
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return DesktopCommand.EmptyPermissionChecks;
        }

        protected override bool CanExecuteCore(object parameter)
        {
            // Copying needs only a selected export, not an editable one.
            return selection.Export != null;
        }

        protected override void ExecuteCore(object parameter)
        {
            if (isDetailDirty())
            {
                MessageBox.Show(Language.GetLang("LANG_NEED_TO_SAVE_CHANGES_FIRST"));
                return;
            }

            var exportPersister = persisterFactory.Get<Domain.ExcelExport>();
            var pagePersister = persisterFactory.Get<ExcelExportPage>();
            var dataSourcePersister = persisterFactory.Get<ExcelExportDataSource>();

            var pageMapperBuilder = this.builderFactory.Get<ExcelExportPage>();
            var dataSourceMapperBuilder = this.builderFactory.Get<ExcelExportDataSource>();

            var originalExport = this.selection.Export;

            // The source export's Id is kept because the page query below must find the source
            // export's pages. After Save, the code reads originalExport.Id as the id of the saved
            // copy.
            var oldExportId = originalExport.Id;

            // The selected export object itself becomes the copy: it is flagged as new and its
            // name gets the localized copy prefix before it is saved.
            originalExport.IsNew = true;
            originalExport.Name = Language.GetLang("LANG_COPY_OF") + " " + originalExport.Name;
            exportPersister.Save(originalExport);

            var pages = pageMapperBuilder.GetAllItems().Where(p => p.ExcelExportId == oldExportId);
            foreach (var page in pages)
            {
                // The page's old Id is kept for finding its data sources, which are then pointed
                // at page.Id once the page has been saved.
                var oldPageId = page.Id;
                page.IsNew = true;
                page.ExcelExportId = originalExport.Id;
                pagePersister.Save(page);

                // Data sources are filtered by the page's old Id; each is flagged new and given
                // the copied page's Id before it is saved.
                var dataSources = dataSourceMapperBuilder.GetAllItems().Where(d => d.PageId == oldPageId);
                foreach (var ds in dataSources)
                {
                    ds.IsNew = true;
                    ds.PageId = page.Id;
                    dataSourcePersister.Save(ds);
                }
            }

            handler.Fire(originalExport);
        }
    }
}
