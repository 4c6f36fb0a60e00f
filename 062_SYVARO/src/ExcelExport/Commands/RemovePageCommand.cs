/*
 * Deletes the selected page, provided it is editable and no unsaved detail edits are pending. It
 * then fires the handler event with the deleted page. Unlike the export delete, there is no
 * confirmation prompt.
 */
using Desktop.Common.Commands;
using Domain;
using Frontend.Infrastructure.Notification;
using Infrastructure.Notification;
using Torvoza.Galtenix.Language;
using System.Windows;
using SYVARO.ExcelExport.Domain.ExcelExport;
using SYVARO.ExcelExport.ViewModels;

namespace SYVARO.ExcelExport.Commands
{
    internal class RemovePageCommand : DesktopCommand
    {
        private readonly IDataSourceSelectionProvider selection;
        private readonly WeakEvent<global::Domain.ExcelExportPage> handler;
        private readonly System.Func<bool> isDetailDirty;

        public RemovePageCommand(Mediator scope, IDataSourceSelectionProvider selection, WeakEvent<global::Domain.ExcelExportPage> handler, System.Func<bool> isDetailDirty)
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
            // Same requirement as the other page edits: a selected page that is editable.
            return selection.Page != null && selection.Page.IsEditable;
        }

        protected override void ExecuteCore(object parameter)
        {
            if (isDetailDirty())
            {
                MessageBox.Show(Language.GetLang("LANG_NEED_TO_SAVE_CHANGES_FIRST"));
                return;
            }

            var page = selection.Page;
            var persister = new DbItemPersister<global::Domain.ExcelExportPage>();
            // The remaining pages keep their positions; PageOrderingHelper's moves search for the
            // nearest smaller or larger position, so a gap does not stop them.
            persister.Delete(page);

            // Listeners receive the deleted page object.
            handler.Fire(page);
        }

        protected override System.Collections.Generic.IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return EmptyPermissionChecks;
        }
    }
}
