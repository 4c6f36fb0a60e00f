/*
 * Base for commands that create a product. It keeps the SQL executer, user and firm services a
 * subclass passes in, and opens a property dialog for a new product of a chosen article.
 * ShowNewProductDialog builds an unsaved Product and loads a data provider and validator into the
 * dialog's view model. It returns the product only when the dialog is confirmed.
 */
using Desktop.Common.Commands;
using Desktop.Common.Dialogs.Product;
using Desktop.Common.Firms.Services;
using Desktop.Common.Property;
using Domain;
using Domain.Services.Products;
using IProductDisplayablePropertyMapperSettings = Domain.Services.Products.IProductDisplayablePropertyMapperSettings;
using Frontend.Controls.WPF.Property;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Languages;
using System.Windows;

namespace Desktop.Common.Products
{
    public abstract class CreateProductCommandBase : DesktopCommand
    {
        /// <summary>
        /// The firm builder, dialog service, persister and mapper settings are not used here; they
        /// are passed unchanged to each NewProductDialogDataProvider.
        /// </summary>
        private readonly DbItemBuilder<Firm> firmBuilder;
        private readonly ICreateFirmDialogService dialogService;
        private readonly DbItemPersisterBase<Firm> firmPersister;
        private readonly IProductDisplayablePropertyMapperSettings propertyMapperSettings;

        protected CreateProductCommandBase(Mediator scope, ISqlExecuterWithParams executer, IUser user, DbItemBuilder<Firm> firmBuilder, ICreateFirmDialogService dialogService, DbItemPersisterBase<Firm> firmPersister, IProductDisplayablePropertyMapperSettings propertyMapperSettings)
            : base(scope)
        {
            Executer = executer;
            User = user;
            this.firmBuilder = firmBuilder;
            this.dialogService = dialogService;
            this.firmPersister = firmPersister;
            this.propertyMapperSettings = propertyMapperSettings;
        }

        protected ISqlExecuterWithParams Executer { get; }

        protected IUser User { get; private set; }

        public Product ShowNewProductDialog(Article selectedArticle)
        {
            var title = $"{Language.GetLang("LANG_NEW_PRODUCT")}: {selectedArticle.Label}";
            var view = new PropertyDialog();
            // The view model is read from the view's DataContext, so PropertyDialog must create
            // it; the cast throws if it is a different type.
            var viewModel = (PropertyDialogViewModel)view.DataContext;
            // The product is only created in memory here, with its article preset; nothing in this
            // method saves it.
            var product = new Product() { Article = selectedArticle };
            // The same mapper instance goes to both the data provider and the validator, so both
            // work on the same property mapping.
            var mapper = LegacyItemPropertyMapperFactory.Create<Product>();
            var displayablePropertiesProvider = DbParametricItemDisplayablePropertiesProviderManager.Instance.GetFor(product);
            viewModel.Load(new NewProductDialogDataProvider(product, Scope, User, displayablePropertiesProvider, Executer, firmBuilder, dialogService, firmPersister, mapper, propertyMapperSettings) { Title = title }, new ProductPropertyDialogValidator(mapper));

            var dialogResult = new WpfUtilWrapper().ShowDialog(view, viewModel);
            // A cancelled or closed dialog yields null, so callers must check for null before
            // using the product.
            if (!dialogResult)
            {
                return null;
            }

            return product;
        }
    }
}
