/*
 * Copies each selected product onto articles the user picks. The command is enabled only for a
 * non-empty selection of saved products with limited or better permission. On execute it publishes
 * a multi-select article request on the global messenger, and the copying happens later in that
 * request's callback.
 */
using Domain;

namespace Desktop.Common.Products.Commands
{
    #region using directives

    using System.Collections.Generic;
    using System.Linq;
    using Desktop.Common.Commands;
    using Desktop.Common.Commands.StaticRules;
    using Desktop.Common.Events;
    using Domain.Services.Products;
    using Frontend.Infrastructure.Notification;
    using Frontend.WPF.Dialogs;
    using Infrastructure.Extensions;
    using Frontend.Infrastructure;
    using Languages;

    #endregion

    public class CopyProductCommand : DesktopCommand
    {
        private readonly GetMainWindow getMainWindow;
        private readonly IUser user;
        private readonly IProductService productService;

        public CopyProductCommand(Mediator scope, GetMainWindow getMainWindow, IUser user, IProductService productService)
            : base(scope)
        {
            this.getMainWindow = getMainWindow;
            this.user = user;
            this.productService = productService;

            // Both selection changes and product item changes feed CanExecuteCore, so either one
            // must re-evaluate whether the command is enabled.
            this.RefreshCanExecuteWhenSelectionChange<Product>();
            this.RefreshCanExecuteWhenItemChange<Product>();
        }

        public override string Title => Language.GetLang("LANG_COPY_PRODUCT");

        protected override bool CanExecuteCore(object parameter)
        {
            var products = this.Scope.For<Product>().Selection.Get();

            if (products.Any())
            {
                return
                    products
                        .All(p => p != null && !p.IsNew && p.ProductUserPermission.HasLimitedPermission());
            }

            return false;
        }

        protected override void ExecuteCore(object parameter)
        {
            var products = this.Scope.For<Product>().Selection.Get();

            // Runs when articles come back from the dialog and copies every captured product to
            // every article; for 2 articles and 3 products that is 6 CopyProductToArticle calls.
            var assignProductMethod = new System.Action<IEnumerable<Article>>(
                    articles =>
                        articles.ForEach(article => products.ForEach(product => this.productService.CopyProductToArticle(product.Id, article.Id))));

            var requestArticle = new RequestSelectArticleMultipleWithPermissionDialog(this.getMainWindow(), assignProductMethod,
                 PermissionLevel.ReadWrite);

            // ExecuteCore does nothing after publishing; all copying is left to the callback.
            Messenger.GlobalMessenger.Publish(requestArticle);
        }

        /// <summary>
        /// Static minimum: the current user needs at least limited equipment permission.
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
