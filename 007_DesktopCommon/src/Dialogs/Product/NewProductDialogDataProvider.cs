/*
 * Supplies the property rows of the new-product dialog. The constructor may preset the product's
 * responsibility. Each read of PropertiesGroupCollection builds a fresh collection: a product
 * group with the basic fields, price and currency when allowed, manufacturer and supplier pickers
 * and the responsibility row, then a status group when status types exist. The provider and mapper
 * passed in must be the product-specific types, since the constructor casts them.
 */
using System.Linq;
using Desktop.Common.Firms.Commands;
using Desktop.Common.Firms.Services;
using Desktop.Common.Products;
using Desktop.Common.Property;
using Language = Languages.Language;
using Domain;
using Domain.Services.Products;
using IProductDisplayablePropertyMapperSettings = Domain.Services.Products.IProductDisplayablePropertyMapperSettings;
using Frontend.Controls.WPF.Property;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Property.Model;
using Languages;

namespace Desktop.Common.Dialogs.Product
{
  public class NewProductDialogDataProvider : SingleItemDialogDataProvider<Domain.Product>
  {
    private readonly Domain.Product product;
    private readonly Mediator scope;
    private readonly IUserPermission userPermission;
    private readonly DbItemBuilder<Firm> firmBuilder;
    private readonly ICreateFirmDialogService dialogService;
    private readonly DbItemPersisterBase<Firm> firmPersister;
    private readonly IProductDisplayablePropertyMapperSettings propertyMapperSettings;
    private readonly ProductDisplayablePropertiesProvider productDisplayablePropertiesProvider;
    private readonly ProductPropertyMapper productPropertyMapper;
    private readonly bool isCheckboxReadOnly;

    public NewProductDialogDataProvider(Domain.Product product,
      Mediator scope,
      IUserPermission userPermission,
      IDisplayablePropertiesProvider provider,
      ISqlExecuterWithParams executer,
      DbItemBuilder<Firm> firmBuilder,
      ICreateFirmDialogService dialogService,
      DbItemPersisterBase<Firm> firmPersister,
      IItemPropertyMapper itemPropertyMapper,
      IProductDisplayablePropertyMapperSettings propertyMapperSettings)
      : base(product, provider, executer)
    {
      this.product = product;
      this.scope = scope;
      this.userPermission = userPermission;
      this.firmBuilder = firmBuilder;
      this.dialogService = dialogService;
      this.firmPersister = firmPersister;
      this.propertyMapperSettings = propertyMapperSettings;
      // Direct casts: passing any other provider or mapper type throws InvalidCastException here.
      productDisplayablePropertiesProvider = (ProductDisplayablePropertiesProvider)provider;
      productPropertyMapper = (ProductPropertyMapper)itemPropertyMapper;

      // When the user may write the article and has writable responsibilities, the first one is
      // preset and the responsibility checkbox is later shown read-only. Example: responsibilities
      // A and B give A, locked.
      if (product.Article.UserPermission.HasAtLeast(PermissionLevel.ReadWrite) && productPropertyMapper.ProductMapperSettings.WritableResponsibilitiesForCurrentUser.Any())
      {
        product.Responsibility = productPropertyMapper.ProductMapperSettings.WritableResponsibilitiesForCurrentUser.First();
        isCheckboxReadOnly = true;
      }
    }

    public override IDisplayablePropertiesGroupCollection PropertiesGroupCollection
    {
      get
      {
        // Each build resets the provider's action list to an empty one before any rows are added.
        productDisplayablePropertiesProvider.PropertyActions = new System.Collections.Generic.List<IPropertyAction>();

        // The group's title is the category of the Name property.
        var productGroup = new DisplayablePropertiesGroup(productPropertyMapper.GetProperty(x => x.Name).AsDisplayableAttributeDefinition().Category);
        productGroup.AddRow(productPropertyMapper.GetProperty(x => x.Number));
        productGroup.AddRow(productPropertyMapper.GetProperty(x => x.Name));
        productGroup.AddRow(productPropertyMapper.GetProperty(x => x.ModelNumber));
        productGroup.AddRow(productPropertyMapper.GetProperty(x => x.Make));
        var commentAttribute = productPropertyMapper.GetProperty(x => x.Comment);
        // Comment is shown as a multi-line text box instead of its default control.
        commentAttribute.OverrideControlType(ControlType.MultiLineText);
        productGroup.AddRow(commentAttribute);
        // Price and currency share one row, and both are left out for users who cannot see prices.
        // The currency proxy becomes a combo box offering the configured currencies.
        if (userPermission.CanSeePrice)
        {
          var currenciesAttribute = productPropertyMapper.GetProperty(x => x.Currency).AsProxy();
          currenciesAttribute.ControlType = ControlType.ComboBox;
          currenciesAttribute.ValueChoices = propertyMapperSettings.Currencies.Cast<object>().ToList();
          
          productGroup.AddRow(productPropertyMapper.GetProperty(x => x.Price), currenciesAttribute);
        }

        // Manufacturer and supplier rows each carry a command built for this product and the firm
        // services, and show the chosen firm by its Name.
        productGroup.AddRow(new DisplayablePropertyBuilder<Domain.Product>().GetCommandAttribute(
          x => x.Manufacturer,
          productPropertyMapper,
          Language.GetLang("LANG_MANUFACTURER"),
          Language.GetLang("LANG_PRODUCT"),
          new SetManufacturerCommand(scope, new GetMainWindow(() => GaltenixClient.Current.MainWindow), product, firmBuilder, dialogService, firmPersister, userPermission),
          x => x.Name));

        productGroup.AddRow(new DisplayablePropertyBuilder<Domain.Product>().GetCommandAttribute(
          x => x.Supplier,
          productPropertyMapper,
          Language.GetLang("LANG_SUPPLIER"),
          Language.GetLang("LANG_PRODUCT"),
          new SetProductSupplierCommand(scope, new GetMainWindow(() => GaltenixClient.Current.MainWindow), product, firmBuilder, dialogService, firmPersister, userPermission),
          x => x.Name));

        // The read-only flag from the constructor decides whether the responsibility checkbox can
        // be changed.
        productDisplayablePropertiesProvider.AddResponsibilityAttribute(productPropertyMapper, productGroup, isCheckboxReadOnly);

        var itemPropertiesGroupCollection = new DisplayablePropertiesGroupCollection();
        itemPropertiesGroupCollection.AddGroup(productGroup);

        var statusTypes = propertyMapperSettings.StatusTypes;
        // Without status types, only the product group is returned.
        if (!statusTypes.Any())
          return itemPropertiesGroupCollection;
        
        var statusGroup = new DisplayablePropertiesGroup(Language.GetLang("LANG_STATUS"));

        // One row per status classification type, and only administrators get an empty choice.
        // Example: two status types give two rows.
        foreach (ClassificationType classificationType in statusTypes)
        {
          var statusDisplayAttribute = productPropertyMapper.GetExtraRelatedMapper<Domain.ClassificationEntry>(classificationType.Id).ExposeAsAttribute;
          statusDisplayAttribute.OverrideIncludeEmptyValueChoice(userPermission.IsAdmin);
          statusGroup.AddRow(statusDisplayAttribute);
        }
        itemPropertiesGroupCollection.AddGroup(statusGroup);
        return itemPropertiesGroupCollection;
      }
    }


  }
}
