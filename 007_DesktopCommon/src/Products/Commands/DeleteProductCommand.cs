/*
 * Deletes the selected products after a tender-rights check and a confirmation prompt. It is
 * enabled for a non-empty selection of saved products with limited or better permission. Execute
 * first refuses tender products for users without enough tender rights, then asks for confirmation
 * with a singular or plural text. The deletion itself is handed to the base class helper together
 * with the SQL executer.
 */
namespace Desktop.Common.Products.Commands
{
    #region using directives

    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using Desktop.Common.Commands;
    using Desktop.Common.Commands.StaticRules;
    using Domain;
    using Frontend.Infrastructure.Notification;
    using Frontend.WPF.Dialogs;
    using Infrastructure.Data;
    using Languages;

    #endregion

    public class DeleteProductCommand : DesktopCommand
    {
        private readonly IUserPermission user;
        private readonly ISqlExecuter sqlExecuter;

        public DeleteProductCommand(Mediator scope, IUserPermission user, ISqlExecuter sqlExecuter)
            : base(scope)
        {
            this.sqlExecuter = sqlExecuter;
            this.user = user;

            // CanExecuteCore reads the selection and each product's IsNew and permission, so both
            // selection and item changes must refresh it.
            this.RefreshCanExecuteWhenSelectionChange<Product>();
            this.RefreshCanExecuteWhenItemChange<Product>();
        }

        public override string Title => Language.GetLang("LANG_DELETE_PRODUCT");

        protected override bool CanExecuteCore(object parameter)
        {
            var products = this.Scope.For<Product>().Selection.Get();

            if (products.Any())
            {
                // A null or unsaved product anywhere in the selection disables the command.
                return products.All(p => p != null && !p.IsNew && p.ProductUserPermission.HasLimitedPermission());
            }

            return false;
        }

        protected override void ExecuteCore(object parameter)
        {
            var products = this.Scope.For<Product>().Selection.Get();
            // The delete is refused for the whole selection if any product belongs to a tender and
            // the user's tender rights are above Limited (read-only or none). Nothing is deleted in that case.
            if (products.Any(p => p.TenderId != null) && this.user.TenderRights > PermissionLevel.Limited)
            {
                MessageBox.Show(Language.GetLang("LANG_CANT_DELETE_PRODUCT_IN_TENDER"), 
                    Language.GetLang("LANG_ERROR"), 
                    MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            // With one product the text names it by number and name; with three products the
            // plural text is formatted with the count 3.
            var confirmSimpleText = products.Count == 1
                                          ? string.Format(Language.GetLang("LANG_CONFIRM_DELETE_PRODUCT"), products.First().NumberAndName)
                                          : string.Format(Language.GetLang("LANG_CONFIRM_DELETE_PRODUCTS"), products.Count);
            // Declining the confirmation returns without deleting anything.
            if (!new WpfUtilWrapper().ConfirmDelete(confirmSimpleText))
            {
                return;
            }

            // The delete runs through the base class helper typed on Product and receives only the
            // SQL executer.
            this.ErrorHandledDelete<Product>(this.sqlExecuter);
        }

        /// <summary>
        /// Static minimum: at least limited equipment permission for the user.
        /// </summary>
        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>
            {
                new HasAtLeastLimitedEquipmentPermission(this.user)
            };
        }
    }
}
