/*
 * Opens the product dialog for the first selected product while products have focus. If the
 * product list view is shown, the dialog also receives the non-null products from its items. The
 * dialog is opened with the SetGlobalSelection behavior.
 */
namespace Desktop.Common.Products.Commands
{
    #region using directives

    using System.Collections.Generic;
    using System.Linq;
    using Desktop.Common.Commands;
    using Desktop.Common.Commands.StaticRules;
    using Desktop.Common.Dialogs;
    using Desktop.Common.Events;
    using Desktop.Common.MainViews;
    using Desktop.Common.Panes;
    using Domain;
    using Frontend.Controls.WPF.ParametricItemList;
    using Frontend.Infrastructure.Notification;
    using Frontend.WPF.View;
    using Infrastructure.Extensions;
    using Languages;

    #endregion

    public class OpenProductCommand : DesktopCommand
    {
        private readonly IPerspectiveModule perspectiveModule;
        private readonly IUserPermission permission;
        private readonly IProductDialogStarter productDialogStarter;

        public OpenProductCommand(Mediator scope, IPerspectiveModule perspectiveModule, IUserPermission permission, IProductDialogStarter productDialogStarter)
            : base(scope)
        {
            this.perspectiveModule = perspectiveModule;
            this.permission = permission;
            this.productDialogStarter = productDialogStarter;

            // Focus changes must refresh the command too, because HasValidSelection checks the
            // focused entity type.
            this.RefreshCanExecuteWhenSelectionChange<Product>();
            this.RefreshCanExecuteWhenFocusChange();
        }

        public override string Title => Language.GetLang("LANG_OPEN_PRODUCT");

        protected override bool CanExecuteCore(object parameter)
        {
            return this.HasValidSelection();
        }

        protected override void ExecuteCore(object parameter)
        {
            var product = this.Scope.For<Product>().Selection.Get().FirstOrDefault();
            // Guards against the selection being empty or its first entry null when Execute runs.
            if (product == null)
            {
                return;
            }

            var viewType = typeof(ProductListViewModel);
            var productList = this.perspectiveModule.Views.GetIfShown(viewType);
            // If the list is not shown, or its view model is not a ProductListViewModel, the
            // null-conditional chain yields null and null is passed as the product list.
            var products =
                (productList?.ViewModel as ProductListViewModel)?.Items?
                    .Select(i => i.Item)
                    .IgnoreNulls()
                    .ToList();

            this.productDialogStarter.OpenProductDialog(product, products, DialogSelectionBehavior.SetGlobalSelection);
        }

        /// <summary>
        /// Opening only requires at least read equipment permission.
        /// </summary>
        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>
            {
                new HasAtLeastReadEquipmentPermission(this.permission)
            };
        }

        /// <summary>
        /// True only when Product is the focused entity type and at least one product is selected;
        /// a multiple selection still enables the command, but only the first product opens.
        /// </summary>
        private bool HasValidSelection()
        {
            var focussedType = this.Scope.Focus.GetFocusedEntityType();

            if (focussedType != typeof(Product))
            {
                return false;
            }

            return this.Scope.For<Product>().Selection.Get().Any();
        }
    }
}
