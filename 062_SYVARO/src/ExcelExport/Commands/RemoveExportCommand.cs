/*
 * Deletes the selected export after two checks: no unsaved detail edits are pending, and the user
 * confirms in a box that names the export. The deleted object is then passed to the handler event.
 */
using Desktop.Common.Commands;
using Frontend.Infrastructure.Notification;
using Infrastructure.Notification;
using Torvoza.Galtenix.Language;
using System.Windows;
using SYVARO.ExcelExport.Domain.ExcelExport;
using SYVARO.ExcelExport.ViewModels;

namespace SYVARO.ExcelExport.Commands
{
    internal class RemoveExportCommand : DesktopCommand
    {
        private readonly IDataSourceSelectionProvider selection;
        private readonly WeakEvent<Domain.ExcelExport.ExcelExport> handler;
        private readonly System.Func<bool> isDetailDirty;

        public RemoveExportCommand(Mediator scope, IDataSourceSelectionProvider selection, WeakEvent<Domain.ExcelExport.ExcelExport> handler, System.Func<bool> isDetailDirty)
            : base(scope)
        {
            this.selection = selection;
            this.handler = handler;
            this.isDetailDirty = isDetailDirty;
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_DELETE"); }
        }

        protected override bool CanExecuteCore(object parameter)
        {
            // Only an editable export can be deleted.
            return selection.Export != null && selection.Export.IsEditable;
        }

        protected override void ExecuteCore(object parameter)
        {
            if (isDetailDirty())
            {
                MessageBox.Show(Language.GetLang("LANG_NEED_TO_SAVE_CHANGES_FIRST"));
                return;
            }
            // The message is the localized confirmation text, a space and the export name;
            // choosing No leaves everything unchanged.
            if (MessageBox.Show(Language.GetLang("LANG_CONFIRM_DELETE") + " " + selection.Export.Name, Language.GetLang("LANG_WARNING"), MessageBoxButton.YesNo) == MessageBoxResult.No)
            {
                return;
            }

            var export = selection.Export;
            var persister = new DbItemPersister<Domain.ExcelExport.ExcelExport>();
            persister.Delete(export);

            // The event gets the object that was just deleted.
            handler.Fire(export);
        }

        protected override System.Collections.Generic.IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return EmptyPermissionChecks;
        }
    }
}
