/*
 * Supplier variant of the firm selection command. It titles the dialog for choosing a supplier and
 * writes the chosen firm to the product's Supplier. In multi-selection it stays enabled only while
 * the supplier checkbox is checked; the shared confirmation, dialog and permission flow comes
 * unchanged from the base class.
 */
using Desktop.Common.Firms.Services;
using Domain;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Languages;

namespace Desktop.Common.Occurrences.Providers
{
    public class ProductGroupSelectSupplierCommand : ProductGroupSelectFirmCommandBase
    {
        public ProductGroupSelectSupplierCommand(Mediator scope, 
                                                 DbItemBuilder<Firm> firmBuilder,
                                                 GetMainWindow getMainWindow,
                                                 ICreateFirmDialogService createDialogService,
                                                 DbItemPersisterBase<Firm> firmPersister,
                                                 IDialogHelper dialogHelper,
                                                 IUserPermission userPermission)
            : base(scope, firmBuilder, getMainWindow, createDialogService, firmPersister, dialogHelper, userPermission) {}

        /// <summary>
        /// The localized text is looked up on each read and becomes the selection window's title.
        /// </summary>
        public override string Title => Language.GetLang("LANG_SELECT_SUPPLIER");
        protected override void ActuallySetValue(Firm value, ProductViewModel target)
        {
            // Only the Supplier field changes; the manufacturer is left as it is.
            target.Supplier = value;
        }

        protected override bool GetIsMultiSelectOverrideButtonClicked(ProductViewModel productViewModel)
        {
            // Gates the command in multi-selection, on top of the base class's edit permission
            // checks.
            return productViewModel.IsSupplierCheckBoxChecked;
        }
    }
}
