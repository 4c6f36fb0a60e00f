/*
 * Appends a new sheet page to the selected editable export. ExecuteCore stops with a message while
 * the detail view is dirty. It saves the export first when the export is new, so its Id is
 * available. It then creates a page positioned after the current last one, saves it and fires the
 * weak event. PageOrderingHelper supplies the current highest position by querying the page table
 * directly.
 */
using System.Collections.Generic;
using System.Windows;
using Desktop.Common.Commands;
using Desktop.Common.ExcelExport.ViewModels;
using Domain;
using Frontend.Infrastructure.Notification;
using Infrastructure.Data;
using Languages;
using Infrastructure.Notification;
using Infrastructure.ORM.Persistence;

namespace Desktop.Common.ExcelExport.Commands
{
    internal class AddPageCommand : DesktopCommand
    {
        /// <summary>
        /// Built from the SQL executer in the constructor and used only to read the export's
        /// highest page position.
        /// </summary>
        private readonly PageOrderingHelper pageOrderingHelper;
        private readonly IDataSourceSelectionProvider selection;
        private readonly IDbItemPersisterFactory persisterFactory;
        private readonly WeakEvent<ExcelExportPage> handler;
        private readonly System.Func<bool> isDetailDirty;

        public AddPageCommand(Mediator scope, ISqlExecuter sqlExecuter, IDataSourceSelectionProvider selection, IDbItemPersisterFactory persisterFactory, 
            WeakEvent<ExcelExportPage> handler, System.Func<bool> isDetailDirty) : base(scope)
        {
            pageOrderingHelper = new PageOrderingHelper(sqlExecuter);

            this.selection = selection;
            this.persisterFactory = persisterFactory;
            this.handler = handler;
            this.isDetailDirty = isDetailDirty;
        }

        public override string Title => Language.GetLang("LANG_NEW");

        protected override bool CanExecuteCore(object parameter)
        {
            return selection.Export != null && selection.Export.IsEditable;
        }

        protected override void ExecuteCore(object parameter)
        {
            var exportService = persisterFactory.Get<Domain.ExcelExport>();
            var pageService = persisterFactory.Get<ExcelExportPage>();

            if (isDetailDirty())
            {
                MessageBox.Show(Language.GetLang("LANG_NEED_TO_SAVE_CHANGES_FIRST"));
                return;
            }

            var exportInSelection = this.selection.Export;
            // A new export has to be saved before its Id is written into the page's ExcelExportId.
            if (exportInSelection.IsNew)
            {
                exportService.Save(exportInSelection);
            }

            var page = new ExcelExportPage
            {
                SheetName = Language.GetLang("LANG_SHEET"),
                ExcelExportId = exportInSelection.Id,
                StartingColumn = 1,
                StartingRow = 1,
                Position = pageOrderingHelper.LastPageFor(exportInSelection.Id) + 1
            };

            pageService.Save(page);

            this.handler.Fire(page);
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return DesktopCommand.EmptyPermissionChecks;
        }
    }
}
