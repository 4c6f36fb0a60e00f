/*
 * Command that appends a new sheet page to the currently selected Excel export. It reads the
 * export from the selection provider and is enabled only when that export exists and is editable.
 * Like the export command, it refuses to run while the detail view has unsaved edits. The page is
 * saved first and only then passed to listeners through the weak event.
 */
using Desktop.Common.Commands;
using Frontend.Infrastructure.Notification;
using Infrastructure.ORM.Persistence;
using Torvoza.Galtenix.Language;
using System;
using System.Collections.Generic;
using System.Windows;
using SYVARO.ExcelExport.ViewModels;

namespace SYVARO.ExcelExport.Commands
{
    internal class AddPageCommand : DesktopCommand
    {
        private readonly IDataSourceSelectionProvider selection;
        private readonly Infrastructure.Notification.WeakEvent<global::Domain.ExcelExportPage> handler;
        private readonly Func<bool> isDetailDirty;

        public AddPageCommand(Mediator scope, IDataSourceSelectionProvider selection, Infrastructure.Notification.WeakEvent<global::Domain.ExcelExportPage> handler, Func<bool> isDetailDirty)
            : base(scope)
        {
            this.selection = selection;
            this.handler = handler;
            this.isDetailDirty = isDetailDirty;
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_NEW"); }
        }

        /// <summary>
        /// The command is enabled only for a selected, editable export; ExecuteCore relies on this
        /// and does not check parent for null again.
        /// </summary>
        protected override bool CanExecuteCore(object parameter)
        {
            return this.selection.Export != null && this.selection.Export.IsEditable;
        }

        protected override void ExecuteCore(object parameter)
        {
            if (this.isDetailDirty())
            {
                MessageBox.Show(Language.GetLang("LANG_NEED_TO_SAVE_CHANGES_FIRST"));
                return;
            }

            var parent = this.selection.Export;
            // An export that has never been stored is saved first, so that parent.Id is valid both
            // for the page's ExcelExportId and for the position lookup.
            if (parent.IsNew)
            {
                new DbItemPersister<global::SYVARO.ExcelExport.Domain.ExcelExport.ExcelExport>().Save(parent);
            }

            var item = new global::Domain.ExcelExportPage
            {
                SheetName = Language.GetLang("LANG_SHEET"),
                ExcelExportId = parent.Id,
                StartingColumn = 1,
                StartingRow = 1,
                Position = PageOrderingHelper.LastPageFor(parent.Id) + 1,
            };

            // The page is saved before Fire, so listeners receive a page whose Save call has
            // already returned.
            new DbItemPersister<global::Domain.ExcelExportPage>().Save(item);
            this.handler.Fire(item);
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return EmptyPermissionChecks;
        }
    }
}
