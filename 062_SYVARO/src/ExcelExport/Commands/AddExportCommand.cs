/*
 * Command that creates a new, empty Excel export from the desktop UI. Its title comes from the
 * language table, and it demands no minimum permissions. It will not run while the detail view
 * reports unsaved edits, so those edits are not left behind a new item. When it does run, it
 * builds the export, passes it to subscribers through the injected weak event, and then saves it.
 */
using Desktop.Common.Commands;
using Frontend.Infrastructure.Notification;
using Infrastructure.ORM.Persistence;
using Torvoza.Galtenix.Language;
using System.Collections.Generic;
using System.Windows;
using SYVARO.ExcelExport.Domain.ExcelExport;

namespace SYVARO.ExcelExport.Commands
{
    internal class AddExportCommand : DesktopCommand
    {
        private readonly Infrastructure.Notification.WeakEvent<global::SYVARO.ExcelExport.Domain.ExcelExport.ExcelExport> handler;
        /// <summary>
        /// Callback checked at the start of each run; true means the open detail has unsaved edits,
        /// and the command then only shows a message.
        /// </summary>
        private readonly System.Func<bool> isDetailDirty;

        public AddExportCommand(Mediator scope, Infrastructure.Notification.WeakEvent<global::SYVARO.ExcelExport.Domain.ExcelExport.ExcelExport> handler, System.Func<bool> isDetailDirty)
            : base(scope)
        {
            this.handler = handler;
            this.isDetailDirty = isDetailDirty;
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_NEW"); }
        }

        protected override void ExecuteCore(object parameter)
        {
            if (this.isDetailDirty())
            {
                MessageBox.Show(Language.GetLang("LANG_NEED_TO_SAVE_CHANGES_FIRST"));
                return;
            }

            var item = new global::SYVARO.ExcelExport.Domain.ExcelExport.ExcelExport();
            // Subscribers get the export before the Save call below, so when they are notified
            // this command has not yet stored it.
            this.handler.Fire(item);
            new DbItemPersister<global::SYVARO.ExcelExport.Domain.ExcelExport.ExcelExport>().Save(item);
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return EmptyPermissionChecks;
        }
    }
}
