/*
 * Firm-selection command that picks the manufacturer of one product. The product is fixed at
 * construction, and the dialog flow comes from SelectFirmCommand.
 */
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.Firms.Services;
using Domain;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Languages;

namespace Desktop.Common.Firms.Commands
{
    public class SetManufacturerCommand : SelectFirmCommand
    {
        private readonly Product product;

        public SetManufacturerCommand(Mediator scope, GetMainWindow getMainWindow, Product product, DbItemBuilder<Firm> firmBuilder, ICreateFirmDialogService dialogService, DbItemPersisterBase<Firm> firmPersister, IUserPermission userPermission)
            : base(scope, getMainWindow, firmBuilder, dialogService, firmPersister, userPermission)
        {
            this.product = product;
        }

        public override string DialogTitle
        {
            get { return Language.GetLang("LANG_SELECT_MANUFACTURER"); }
        }

        public override string Title
        {
            // The command title and the dialog title share the translation key
            // LANG_SELECT_MANUFACTURER.
            get { return Language.GetLang("LANG_SELECT_MANUFACTURER"); }
        }

        protected override bool CanExecuteCore(object parameter)
        {
            // An unsaved product can always be edited; a saved one needs write permission in its
            // own ProductUserPermission.
            if (this.product.IsNew)
            {
                return true;
            }

            return this.product.ProductUserPermission.HasWritePermission();
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            // No static permission check applies; access is decided per product in CanExecuteCore.
            return EmptyPermissionChecks;
        }
    }
}
