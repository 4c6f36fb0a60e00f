/*
 * Creates a product for the single selected article and then assigns it to occurrences. Execution
 * shows the new-product dialog first, then an assignment-option dialog. Only when neither is
 * cancelled is the product handed to the product scope's Add, with a callback that saves it, runs
 * the chosen assignment and notifies about changed occurrences.
 */
using System;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Firms.Services;
using Desktop.Common.MainViews;
using Desktop.Common.Occurrences;
using Desktop.Common.Products;
using Desktop.Common.Products.Commands;
using Domain;
using Frontend.Infrastructure.Notification;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Desktop.Common.Dialogs.Product
{
  public class CreateProductForArticleCommand : CreateProductCommandBase
  {
    private readonly IPerspectiveModule module;
    private readonly DbItemPersisterBase<Domain.Product> productPersister;
    private readonly ICreateProductService createProductService;

    public CreateProductForArticleCommand(
      Mediator scope,
      ISqlExecuterWithParams executer,
      IPerspectiveModule module,
      DbItemBuilder<Firm> firmBuilder,
      IUser user,
      ICreateFirmDialogService firmDialogService,
      DbItemPersisterBase<Firm> firmPersister,
      DbItemPersisterBase<Domain.Product> productPersister,
      ICreateProductService createProductService,
      Domain.Services.Products.IProductDisplayablePropertyMapperSettings propertyMapperSettings)
      : base(scope, executer, user, firmBuilder, firmDialogService, firmPersister, propertyMapperSettings)
    {
      this.module = module;
      this.productPersister = productPersister;
      this.createProductService = createProductService;
      // Registered for article selection changes and article item changes, the inputs that
      // CanExecuteCore reads.
      RefreshCanExecuteWhenSelectionChange<Domain.Article>();
      RefreshCanExecuteWhenItemChange<Domain.Article>();
    }

    public override string Title { get { return Language.GetLang("LANG_NEW_PRODUCT"); } }

    protected override bool CanExecuteCore(object parameter)
    {
      var hasLimitedEquipmentWritePermissions = User.WritableResponsibilitiesForProducts.Any();
      var articles = Scope.For<Domain.Article>().Selection.Get();
      // Exactly one saved article is required. A read-only article is still allowed when the user
      // has any writable product responsibility. Example: two selected articles give false
      // whatever the permissions.
      return articles.Count == 1 && !articles.First().IsNew && (!articles.First().IsReadOnly(User) || hasLimitedEquipmentWritePermissions);
    }

    protected override void ExecuteCore(object parameter)
    {
      var article = Scope.For<Domain.Article>().Selection.Get().First();
      var product = ShowNewProductDialog(article);
      if (product == null)
        return;
      var selectedOption = createProductService.ShowCreateProductForArticleDialog(article);
      IAssignProductResult methodResult = null;

      if (!selectedOption.Cancelled)
      {
        // Returns false as soon as saving or assigning fails, so notification happens only after
        // both succeed. methodResult is captured from the enclosing method.
        bool Action(Domain.Product p)
        {
          if (!productPersister.Save(p))
            return false;
          if (!(methodResult = selectedOption.GetMethod().Assign(p)).IsSuccessfull)
            return false;
          new Notifier(Scope, module).NotifyOccurrenceChanges(methodResult.AffectedOccurrenceIds);
          return true;
        }
        Scope.For<Domain.Product>().Add.Execute(new[] { product }, Action);
      }
    }
    protected override System.Collections.Generic.IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
    {
      // A single check: the user needs at least limited equipment permission.
      return new System.Collections.Generic.List<IStaticPermissionCheck>()
    {
      new HasAtLeastLimitedEquipmentPermission(User)
    };
    }
  }
}
