/*
 * Firm-selection command for picking a parent company. It is enabled from the user's firm rights
 * and uses the dialog flow of SelectFirmCommand.
 */
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Firms.Services;
using Domain;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Languages;

namespace Desktop.Common.Firms.Commands
{
    public class SetParentFirmCommand : SelectFirmCommand
    {
        /// <summary>
        /// The permission is stored here as well because the base class keeps its copy in a private
        /// field.
        /// </summary>
        private readonly IUserPermission userPermission;

        public SetParentFirmCommand(Mediator scope, GetMainWindow getMainWindow, DbItemBuilder<Firm> firmBuilder, ICreateFirmDialogService dialogService, DbItemPersisterBase<Firm> firmPersister, IUserPermission userPermission)
            : base(scope, getMainWindow, firmBuilder, dialogService, firmPersister, userPermission)
        {
            this.userPermission = userPermission;
        }

        public override string DialogTitle
        {
            get { return Language.GetLang("LANG_SELECT_PARENT_COMPANY"); }
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_SELECT_PARENT_COMPANY"); }
        }

        protected override bool CanExecuteCore(object parameter)
        {
            // This check reads user rights only, so the constructor subscribes to no selection or
            // item changes.
            return this.userPermission.FirmRights.HasWritePermission();
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            // Static rule requiring at least write rights on firms, alongside the dynamic check
            // above.
            return new List<IStaticPermissionCheck>
            {
                new HasAtLeastWriteFirmPermission(this.userPermission),
            };
        }
    }
}
