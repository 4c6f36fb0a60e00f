/*
 * Passes the selected page to the weak event's listeners. Nothing is saved or duplicated here, and
 * the command refuses with a message while the detail view has unsaved changes.
 */
using System.Collections.Generic;
using System.Windows;
using Desktop.Common.Commands;
using Desktop.Common.ExcelExport.ViewModels;
using Domain;
using Frontend.Infrastructure.Notification;
using Languages;
using Infrastructure.Notification;
using Infrastructure.ORM.Persistence;

namespace Desktop.Common.ExcelExport.Commands
{
    internal class CopyPageCommand : DesktopCommand
    {
        private readonly IDataSourceSelectionProvider selection;
        private readonly WeakEvent<ExcelExportPage> handler;
        private readonly System.Func<bool> isDetailDirty;

        public CopyPageCommand(Mediator scope, IDataSourceSelectionProvider selection, WeakEvent<ExcelExportPage> handler,
            System.Func<bool> isDetailDirty) : base(scope)
        {
            this.selection = selection;
            this.handler = handler;
            this.isDetailDirty = isDetailDirty;
        }

        public override string Title => Language.GetLang("LANG_COPY");

        protected override bool CanExecuteCore(object parameter)
        {
            // Any selected page can be copied, whether or not it is editable.
            return selection.Page != null;
        }

        protected override void ExecuteCore(object parameter)
        {
            if (isDetailDirty.Invoke())
            {
                MessageBox.Show(Language.GetLang("LANG_NEED_TO_SAVE_CHANGES_FIRST"));
                return;
            }
            var page = selection.Page;
            // The selected page object itself is fired, not a clone of it.
            handler.Fire(page);
        }
        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return DesktopCommand.EmptyPermissionChecks;
        }
    }
}
