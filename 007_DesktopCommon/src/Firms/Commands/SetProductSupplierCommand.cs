/*
 * Firm-selection command that picks the supplier of one product given at construction, reusing the
 * dialog flow of SelectFirmCommand.
 */
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.Firms.Services;
using Domain;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Infrastructure.ORM.Persistence;
using Languages;

namespace Desktop.Common.Firms.Commands
{
    public class SetProductSupplierCommand : SelectFirmCommand
    {
        private readonly Product product;

        public SetProductSupplierCommand(Mediator scope, GetMainWindow getMainWindow, Product product, Infrastructure.ORM.DbItemBuilder<Firm> firmBuilder, ICreateFirmDialogService dialogService, DbItemPersisterBase<Firm> firmPersister, IUserPermission userPermission)
            : base(scope, getMainWindow, firmBuilder, dialogService, firmPersister, userPermission)
        {
            // The product is never replaced, so each instance serves a single product.
            this.product = product;
        }

        public override string DialogTitle
        {
            // Uses the same LANG_SELECT_SUPPLIER key as SetSystemSupplierCommand.
            get { return Language.GetLang("LANG_SELECT_SUPPLIER"); }
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_SELECT_SUPPLIER"); }
        }

        protected override bool CanExecuteCore(object parameter)
        {
            if (this.product.IsNew)
            {
                // An unsaved product is always editable; a saved one needs write access from the
                // product's own ProductUserPermission.
                return true;
            }

            return this.product.ProductUserPermission.HasWritePermission();
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            // No static permission rule applies; enabling is decided per product.
            return EmptyPermissionChecks;
        }
    }
}
