/*
 * Copies every selected product onto each article the user picks in an article dialog, making one
 * productService call per product and article pair. CanExecute requires a non-empty selection of
 * saved products. GetMinimumPermissions checks the current user of ProjectBase.CurrentInstance.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Notification;
using Domain;
using Domain.Services.Products;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using IUser = Domain.IUser;

namespace SYVARO.Products.Commands
{
    public class CopyProductCommand : MidafenCommand
    {
        #region constructors
        
        public CopyProductCommand(Mediator scope, IUser user, IProductService productService)
            : base(scope)
        {
            this.user = user;
            this.productService = productService;
        }

        #endregion

        #region properties
        
        public override string Title
        {
            get
            {
                return Language.GetLang("LANG_COPY_PRODUCT");
            }
        }

        #endregion

        #region methods

        public override bool CanExecute(object parameter)
        {
            ReadOnlyCollection<Product> products = Scope.For<Product>().Selection.Get();
            if (products.Any())
            {
                // Null entries, unsaved products, and products whose ProductUserPermission
                // compares above PermissionLevel.ReadOnly each make the whole selection
                // ineligible; an empty selection gives false.
                return products.All(p => p != null && !p.IsNew && p.ProductUserPermission <= PermissionLevel.ReadOnly);
            }

            return false;
        }

        public override void Execute(object parameter)
        {
            // The selection is captured before the dialog opens, so the callback copies the
            // products that were selected at that moment.
            ReadOnlyCollection<Product> products = Scope.For<Product>().Selection.Get();           
            Dialogs.ArticleMultipleWithPermission(Scope.Views.DialogOwner, articles =>
            {
                // The loops are nested with articles outermost: two articles and three products
                // give six CopyProductToArticle calls, all three products for the first article,
                // then all three for the second.
                articles.ForEach(article => products.ForEach(product => productService.CopyProductToArticle(product.Id, article.Id)));
            }, PermissionLevel.ReadOnly);
        }

        #endregion

        #region protected methods

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new IStaticPermissionCheck[]
            {
                new HasAtLeastLimitedEquipmentPermission(ProjectBase.CurrentInstance.CurrentUser)
            };
        }

        #endregion

        #region private fields

        private readonly IUser user;
        private readonly IProductService productService;

        #endregion

    }
}
