/*
 * Creates a new, empty export after checking that the detail view holds no unsaved changes. The
 * new export is handed to the weak event's listeners and then saved through the export persister.
 */
using System.Collections.Generic;
using System.Windows;
using Desktop.Common.Commands;
using Domain;
using Frontend.Infrastructure.Notification;
using Languages;
using Infrastructure.Notification;
using Infrastructure.ORM.Persistence;

namespace Desktop.Common.ExcelExport.Commands
{
    internal class AddExportCommand : DesktopCommand
    {
        private readonly IDbItemPersisterFactory persisterFactory;
        private readonly WeakEvent<Domain.ExcelExport> handler;
        /// <summary>
        /// Reports unsaved edits in the detail view; when it returns true, the command only shows a
        /// message.
        /// </summary>
        private readonly System.Func<bool> isDetailDirty;

        public AddExportCommand(Mediator scope, IDbItemPersisterFactory persisterFactory, WeakEvent<Domain.ExcelExport> handler, System.Func<bool> isDetailDirty) : base(scope)
        {
            this.handler = handler;
            this.isDetailDirty = isDetailDirty;
            this.persisterFactory = persisterFactory;
        }

        public override string Title => Language.GetLang("LANG_NEW");

        protected override void ExecuteCore(object parameter)
        {
            var persister = this.persisterFactory.Get<Domain.ExcelExport>();

            if (isDetailDirty())
            {
                MessageBox.Show(Language.GetLang("LANG_NEED_TO_SAVE_CHANGES_FIRST"));
                return;
            }

            var export = new Domain.ExcelExport();
            
            // Listeners get the export before persister.Save runs, so they receive it before it
            // has been stored.
            this.handler.Fire(export);
            persister.Save(export);
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return DesktopCommand.EmptyPermissionChecks;
        }
    }
}
