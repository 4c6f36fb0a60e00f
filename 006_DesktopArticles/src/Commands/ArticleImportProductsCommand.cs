/*
 * A command that opens the dialog for importing or updating products from Excel, for users with at
 * least write permission on equipment. ExecuteCore only shows RequestImportProductDialog, and the
 * import itself happens from there.
 */
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Events;
using Domain;
using Frontend.Infrastructure.Notification;
using Torvoza.Galtenix.Language;

namespace Desktop.Articles.Commands
{
    public class ArticleImportProductsCommand : ArticleImportExportCommandBase
    {
        private readonly IUserPermission userPermission;

        public ArticleImportProductsCommand(Mediator scope, IUserPermission userPermission) : base(scope)
        {
            this.userPermission = userPermission;
        }

        /// <summary>
        /// The property initializer looks up the localized title once, when each command instance
        /// is built.
        /// </summary>
        public override string Title { get; } = Language.GetLang("LANG_IMPORT_OR_UPDATE_PRODUCTS_FROM_EXCEL");

        protected override void ExecuteCore(object parameter)
        {
            DialogRequest.Show<RequestImportProductDialog>();
        }

        /// <summary>
        /// Returns a single check, so the command needs only write-or-better equipment permission
        /// on the injected user permission.
        /// </summary>
        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>
            {
                new HasAtLeastWriteEquipmentPermission(this.userPermission)
            };
        }
    }
}
