/*
 * Creates a new product from the occurrence list and assigns it to occurrences. It is enabled when
 * occurrences have focus, every selected occurrence has an article, all share one article id, and
 * at least one can take a product. Execute shows the new-product dialog for that article and then
 * the create-product service's assignment-option dialog. Finally it adds the product through the
 * scope's product Add, whose callback saves it, runs the chosen assignment and notifies the
 * affected occurrences.
 */
namespace Desktop.Common.Products.Commands
{
    #region using directives

    using System.Collections.Generic;
    using System.Linq;
    using Desktop.Common.Commands;
    using Desktop.Common.Commands.StaticRules;
    using Desktop.Common.Dialogs.Product;
    using Desktop.Common.Events;
    using Desktop.Common.Firms.Services;
    using Desktop.Common.MainViews;
    using Desktop.Common.Occurrences;
    using Domain;
    using Domain.Services.Products;
    using IProductDisplayablePropertyMapperSettings = Domain.Services.Products.IProductDisplayablePropertyMapperSettings;
    using Frontend.Infrastructure.Notification;
    using Infrastructure.Extensions;
    using Infrastructure.ORM;
    using Infrastructure.ORM.Persistence;
    using Infrastructure.Data;

    #endregion

    public class CreateProductForOccurrenceCommand : CreateProductCommandBase
    {
        private readonly IUser user;
        private readonly IPerspectiveModule module;
        private readonly DbItemPersisterBase<Product> productPersister;
        private readonly ICreateProductService createProductService;

        public CreateProductForOccurrenceCommand(Mediator scope, ISqlExecuterWithParams executer, IUser user, IPerspectiveModule module, DbItemBuilder<Firm> firmBuilder, DbItemPersisterBase<Product> productPersister, ICreateFirmDialogService dialogService, DbItemPersisterBase<Firm> firmPersister, ICreateProductService createProductService, IProductDisplayablePropertyMapperSettings propertyMapperSettings)
            : base(scope, executer, user, firmBuilder, dialogService, firmPersister, propertyMapperSettings)
        {
            this.user = user;
            this.module = module;
            this.productPersister = productPersister;
            this.createProductService = createProductService;

            // Focus changes matter as well as selection, because CanExecuteCore first checks that
            // occurrences are the focused entity type.
            this.RefreshCanExecuteWhenSelectionChange<Occurrence>();
            this.RefreshCanExecuteWhenFocusChange();
        }

        public override string Title => Languages.Language.GetLang("LANG_NEW_PRODUCT");

        protected override bool CanExecuteCore(object parameter)
        {
            if (this.Scope.Focus.GetFocusedEntityType() != typeof(Occurrence))
            {
                return false;
            }

            var occ = this.Scope.For<Occurrence>().Selection.Get();
            if(occ.IsNullOrEmpty())
            {
                return false;
            }

            var articles = occ.Select(o => o.Article).AsList();
            // Null articles are rejected before the distinct check, which reads a.Id.
            if(articles.Any(a => a == null))
            {
                return false;
            }
            // Occurrences spanning two articles, say ids 5 and 7, give a distinct count of 2 and
            // disable the command, since the dialogs are shown for a single article.
            if(articles.DistinctByOrEmpty(a => a.Id).AsList().Count != 1)
            {
                return false;
            }

            return occ.Any(o => o.CanAssignProduct());
        }

        protected override void ExecuteCore(object parameter)
        {
            // Only occurrences that can take a product are kept; CanExecuteCore requires at least
            // one, so First below has an element while the selection is unchanged.
            var occurrences = this.Scope.For<Occurrence>().Selection
                .Get()
                .Where(o => o.CanAssignProduct())
                .ToList();

            var article = occurrences.First().Article;
            var product = this.ShowNewProductDialog(article);

            // A null product means the new-product dialog produced no product, so nothing is saved
            // or assigned.
            if (product == null)
            {
                return;
            }

            var selectedOption = this.createProductService.ShowCreateProductForOccurrenceDialog(article, occurrences);

            // Cancelled marks the Cancel entry of the option dialog; the new product has not been
            // saved yet at this point.
            if(selectedOption.Cancelled)
            {
                return;
            }

            IAssignProductResult methodResult = null;

            // Callback for Add: it saves first and then runs the chosen assignment, returning
            // false and skipping the notification if either fails. methodResult is captured so the
            // affected ids can reach the notifier.
            bool AssignProduct(Product p)
            {
                if(!this.productPersister.Save(p))
                {
                    return false;
                }
                if(!(methodResult = selectedOption.GetMethod().Assign(p)).IsSuccessfull)
                {
                    return false;
                }
                // Notifies with the ids the assignment reports rather than the selection, so
                // options that reach beyond the selected occurrences still refresh every affected
                // one.
                new Notifier(this.Scope, this.module).NotifyOccurrenceChanges(methodResult.AffectedOccurrenceIds);
                return true;
            }

            Scope.For<Product>().Add.Execute(new[] { product }, AssignProduct);
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>
            {
                new HasAtLeastLimitedEquipmentPermission(this.user)
            };
        }
    }
}
