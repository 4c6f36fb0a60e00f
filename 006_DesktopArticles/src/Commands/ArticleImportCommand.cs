/*
 * Opens the import-items dialog when executed and requires at least write-equipment permission.
 * Because it derives from the import/export base, every completed run also publishes an article
 * refresh. The title text comes from the LANG_IMPORT_ARTICLES_FROM_EXCEL language key.
 */
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.Events;
using Domain;
using Frontend.Infrastructure.Notification;
using Infrastructure.Data;
using Desktop.Common.Commands.StaticRules;
using Languages;

namespace Desktop.Articles.Commands
{
    public class ArticleImportCommand : ArticleImportExportCommandBase
    {
        private readonly IUserPermission userPermission;

        public override string Title { get; } = Language.GetLang("LANG_IMPORT_ARTICLES_FROM_EXCEL");

        public ArticleImportCommand(Mediator scope, IUserPermission userPermission)
            : base(scope)
        {
            this.userPermission = userPermission;
        }

        protected override void ExecuteCore(object parameter)
        {
            DialogRequest.Show<RequestImportItemsDialog>();
        }

        /// <summary>
        /// A single-entry list of the minimum permission checks reported to the DesktopCommand
        /// base. Further checks can be appended to the list.
        /// </summary>
        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>
            {
                new HasAtLeastWriteEquipmentPermission(userPermission)
            };
        }
    }
}
