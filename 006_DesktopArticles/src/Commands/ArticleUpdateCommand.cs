/*
 * Opens the RequestUpdateItemsDialog when run, and is only available to users who pass a static
 * check for at least write permission on equipment.
 */
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Events;
using Domain;
using Frontend.Infrastructure.Notification;
using Languages;

namespace Desktop.Articles.Commands
{
    public class ArticleUpdateCommand : ArticleImportExportCommandBase
    {
        private readonly IUserPermission userPermission;

        public ArticleUpdateCommand(Mediator scope, IUserPermission userPermission) : base(scope)
        {
            this.userPermission = userPermission;
        }

        /// <summary>
        /// The title is resolved once, when the command is built, unlike the expression-bodied
        /// titles that look up the language key on every read.
        /// </summary>
        public override string Title { get; } = Language.GetLang("LANG_UPDATE_ARTICLES_FROM_EXCEL");
        protected override void ExecuteCore(object parameter)
        {
            DialogRequest.Show<RequestUpdateItemsDialog>();
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck> { new HasAtLeastWriteEquipmentPermission(userPermission) };
        }
    }
}
