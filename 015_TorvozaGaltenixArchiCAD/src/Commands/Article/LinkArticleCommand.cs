/*
 * Command that opens the link-article dialog for users with at least write-equipment permission.
 * The permission check and the dialog service are resolved lazily, and the dialog is shown through
 * DotNetDispatcher.ExecuteSafely.
 */
using System;
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Frontend.Infrastructure.Notification;
using Languages;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Torvoza.Galtenix.ArchiCAD.Dialogs;

namespace Torvoza.Galtenix.ArchiCAD.Commands.Article
{
    using Language = Languages.Language;
    public class LinkArticleCommand : DesktopCommand
    {
        private readonly Lazy<HasAtLeastWriteEquipmentPermission> atLeastWriteEquipmentPermissions;
        private readonly Lazy<ILinkArticleDialogService> linkArticleDialogService;

        public LinkArticleCommand(
            Mediator scope,
            Lazy<HasAtLeastWriteEquipmentPermission> atLeastWriteEquipmentPermissions,
            Lazy<ILinkArticleDialogService> linkArticleDialogService)
            : base(scope)
        {
            this.atLeastWriteEquipmentPermissions = atLeastWriteEquipmentPermissions;
            this.linkArticleDialogService = linkArticleDialogService;
        }

        public override string Title => Language.GetLang("LANG_LINK");

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            // A new list is built on each call, and the first call resolves the lazy permission.
            return new List<IStaticPermissionCheck>() { atLeastWriteEquipmentPermissions.Value };
        }

        protected override void ExecuteCore(object parameter)
        {
            string exceptionString;

            DotNetDispatcher.ExecuteSafely(() => {
                // The dialog service is created on first execution, and the dialog opens with an
                // empty string and false.
                linkArticleDialogService.Value.Show(string.Empty, false);
            }, out exceptionString);
        }
    }
}
