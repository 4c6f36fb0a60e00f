/*
 * Command that opens the sync-article dialog, and needs at least write-equipment permission. The
 * permission check and the dialog service are lazy and resolved on first use. The dialog runs
 * through DotNetDispatcher.ExecuteSafely.
 */
using System;
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Frontend.Infrastructure.Notification;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Torvoza.Galtenix.ArchiCAD.Dialogs;

namespace Torvoza.Galtenix.ArchiCAD.Commands.Article
{
    public class SyncArticleCommand : DesktopCommand
    {
        private readonly Lazy<HasAtLeastWriteEquipmentPermission> atLeastWriteEquipmentPermission;
        private readonly Lazy<ISyncArticleDialogService> syncArticleDialogService;

        public SyncArticleCommand(
            Mediator scope,
            Lazy<HasAtLeastWriteEquipmentPermission> atLeastWriteEquipmentPermission,
            Lazy<ISyncArticleDialogService> syncArticleDialogService)
            : base(scope)
        {
            this.atLeastWriteEquipmentPermission = atLeastWriteEquipmentPermission;
            this.syncArticleDialogService = syncArticleDialogService;
        }

        /// <summary>
        /// Unlike the other article commands, this title is a fixed literal and does not come from
        /// Language.
        /// </summary>
        public override string Title => "Sync Object";

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            // A fresh list is returned on each call, and reading Value resolves the lazy
            // permission.
            return new List<IStaticPermissionCheck>() { atLeastWriteEquipmentPermission.Value };
        }

        protected override void ExecuteCore(object parameter)
        {
            string exceptionString;

            DotNetDispatcher.ExecuteSafely(() => {
                // The dialog service is created the first time the command runs, then reused.
                syncArticleDialogService.Value.Show();
            }, out exceptionString);
        }
    }
}
