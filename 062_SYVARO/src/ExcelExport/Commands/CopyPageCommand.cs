/*
 * Hands the selected page to the handler event once no unsaved detail edits are pending. It copies
 * and saves nothing itself, so what the copy means is left to whatever subscribes to the event.
 */
using Desktop.Common.Commands;
using Domain;
using Frontend.Infrastructure.Notification;
using Infrastructure.Notification;
using Torvoza.Galtenix.ORM;
using Torvoza.Galtenix.Language;
using System.Windows;
using SYVARO.ExcelExport.Domain.ExcelExport;
using Infrastructure.Data;

namespace SYVARO.ExcelExport.Commands
{
    internal class CopyPageCommand: DesktopCommand
    {
        private readonly SYVARO.ExcelExport.ViewModels.IDataSourceSelectionProvider selection;
        private readonly WeakEvent<global::Domain.ExcelExportPage> handler;
        private readonly System.Func<bool> isDetailDirty;

        public CopyPageCommand(Mediator scope, SYVARO.ExcelExport.ViewModels.IDataSourceSelectionProvider selection, WeakEvent<global::Domain.ExcelExportPage> handler, System.Func<bool> isDetailDirty)
            : base(scope)
        {
            this.selection = selection;
            this.handler = handler;
            this.isDetailDirty = isDetailDirty;
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_COPY"); }
        }

        protected override bool CanExecuteCore(object parameter)
        {
            // Enabled for any selected page, editable or not, since nothing is changed here.
            return selection.Page != null;
        }

        protected override void ExecuteCore(object parameter)
        {
            // Same guard as the other page commands: unsaved detail edits stop the command with a
            // message.
            if (isDetailDirty())
            {
                MessageBox.Show(Language.GetLang("LANG_NEED_TO_SAVE_CHANGES_FIRST"));
                return;
            }

            var page = selection.Page;

            // The page object itself is passed, not a duplicate.
            handler.Fire(page);
        }

        protected override System.Collections.Generic.IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return EmptyPermissionChecks;
        }
    }
}
