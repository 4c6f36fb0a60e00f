/*
 * Describes how a Product appears in a property grid: which properties show, how they are grouped,
 * how some are read and written, and when they can be edited.
 * GetDisplayablePropertiesGroupCollection builds a general group, an optional prices group,
 * composite attributes and an optional status group. While doing so it stores the two
 * responsibility definitions in fields that IsPropertyReadOnly and RefreshResponsibilityOptions
 * later compare against, so until it has run those checks match nothing. Responsibility is edited
 * as a checkbox plus a dropdown: the dropdown falls back to the article's responsibility, and the
 * checkbox is ticked when the product has its own. After each save the dropdown's options are
 * refreshed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Desktop.Common.Extensions;
using Desktop.Common.Firms.Commands;
using Desktop.Common.Firms.Services;
using Desktop.Common.Property.PropertyChangedActions;
using Domain;
using IItemCache = Domain.Services.IItemCache;
using Domain.Services.Products;
using IProductDisplayablePropertyMapperSettings = Domain.Services.Products.IProductDisplayablePropertyMapperSettings;
using Frontend.Controls.WPF.Property;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Icons;
using Infrastructure;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Property.Model;
using Language = Languages.Language;
using Desktop.Common.CompositeAttributes;
using Desktop.Common.Property;

namespace Desktop.Common.Products
{
    public class ProductDisplayablePropertiesProvider : DbParametricItemDisplayablePropertiesProvider<Product>
    {
        private readonly Mediator scope;
        private readonly IUserPermission userPermission;
        private readonly DbItemBuilder<Firm> firmBuilder;
        private readonly ICreateFirmDialogService dialogService;
        private readonly DbItemPersisterBase<Firm> firmPersister;
        private readonly IItemCache itemCache;
        private readonly IProductDisplayablePropertyMapperSettings settings;
        private readonly IIconHelper iconHelper;
        /// <summary>
        /// Set only by AddResponsibilityAttribute and null before then, in which case the Equals
        /// test in IsPropertyReadOnly fails and RefreshResponsibilityOptions does nothing.
        /// </summary>
        private AttributeDefinition responsibilityDropdownAttribute;
        /// <summary>
        /// Has no column of its own: its value is read from and written to Product.Responsibility
        /// through the overrides registered in AddResponsibilityAttribute.
        /// </summary>
        private CustomGetSetAttributeDefinition<Product> responsibilityCheckboxAttribute;

        public ProductDisplayablePropertiesProvider(ISqlExecuter executer,
            Mediator scope,
            IUserPermission userPermission,
            DbItemBuilder<Firm> firmBuilder,
            ICreateFirmDialogService dialogService,
            DbItemPersisterBase<Firm> firmPersister,
            IProductDisplayablePropertyMapperSettings productPropertyMapperSettings,
            IIconHelper iconHelper,
            IItemCache itemCache,
            IItemPropertyMapperFactory itemPropertyMapperFactory) : base(executer, itemPropertyMapperFactory)
        {
            this.scope = scope;
            this.userPermission = userPermission;
            this.firmBuilder = firmBuilder;
            this.dialogService = dialogService;
            this.firmPersister = firmPersister;
            this.itemCache = itemCache;
            this.settings = productPropertyMapperSettings;
            this.iconHelper = iconHelper;
        }

        public override object Icon
        {
            get
            {
                return this.iconHelper.GetIcon("ProductIcon");
            }
        }

        public override string Label
        {
            get
            {
                // Missing article gives an empty number, e.g. number 100, name Pump, no article
                // yields the localized words around "100 Pump [: ]" with nothing after the article
                // label.
                return Language.GetLang("LANG_PRODUCT") + ": " + this.Item.Number + " " + this.Item.Name + " [" + Language.GetLang("LANG_ARTICLE") + ": " + (this.Item.Article != null ? this.Item.Article.Number : string.Empty) + "]";
            }
        }

        public override bool IsReadOnly
        {
            get
            {
                return this.Item.IsReadOnly(this.userPermission);
            }
        }

        public override bool IsUnlockable
        {
            get
            {
                // New items are never unlockable. For existing items the flag is the item's value
                // for the can-unlock definition, which GetDisplayablePropertyDefinitions also adds
                // to the definition list.
                return !this.Item.IsNew && this.Item.GetBoolValue(this.GetCanUnlockAttributeDef());
            }
        }

        public override bool Save()
        {
            var result = base.Save();
            // Asks the dropdown definition to reload its options for this item once the base save
            // has run; the base result is returned unchanged.
            this.RefreshResponsibilityOptions(this.Item);

            return result;
        }

        public override bool SaveMultiple(IEnumerable<IDisplayablePropertiesProvider> providers)
        {
            var result = base.SaveMultiple(providers);
            // Only this provider's own item is refreshed, not the items of the other providers
            // passed in.
            this.RefreshResponsibilityOptions(this.Item);

            return result;
        }

        public override bool IsPropertyReadOnly(IDisplayablePropertyDefinition definition)
        {
            // For an unlockable item the dropdown is editable whatever the base rules say.
            if (definition.Equals(this.responsibilityDropdownAttribute) && this.IsUnlockable)
            {
                return false;
            }

            // Checkbox is editable only when unlockable and either the product has its own
            // responsibility and the user can write the article's responsibility (matched by
            // code), or the product has none and the user can write at least one responsibility;
            // otherwise it is read-only even if the base would allow editing.
            if (definition.Equals(this.responsibilityCheckboxAttribute) && this.IsUnlockable)
            {
                var product_usesSameResponsibilityAsArticle = this.Item?.Responsibility != null
                    && this.UserHasAccssToArticleResponsibility();

                var regularProduct_UserHasAccessToResponsibilitySet = this.Item?.Responsibility == null
                    && this.settings.WritableResponsibilitiesForCurrentUser.Any();

                if (product_usesSameResponsibilityAsArticle || regularProduct_UserHasAccessToResponsibilitySet)
                {
                    return false;
                }

                return true;
            }

            // All other definitions, and both responsibility ones for items that are not
            // unlockable, follow the base rules.
            return base.IsPropertyReadOnly(definition);
        }

        public override IList<IDisplayablePropertyDefinition> GetDisplayablePropertyDefinitions()
        {
            // Flat definition list: the grouped layout's definitions, plus the article's base
            // properties, the can-unlock definition and the article responsibility code, with
            // duplicates skipped except for the can-unlock definition, which is added plainly.
            var propertyMapper = LegacyItemPropertyMapperFactory.Create<Product>();
            var result = this.GetDisplayablePropertiesGroupCollection().Definitions.ToList();
            // The cast needs the legacy factory to return a ProductPropertyMapper for Product; any
            // other mapper type throws here.
            var productMapper = (ProductPropertyMapper)propertyMapper;

            result.AddRangeUnique(productMapper.GetRelatedMapper(x => x.Article).GetBaseProperties());
            result.Add(this.GetCanUnlockAttributeDef());
            result.AddUnique(productMapper.GetProperty(o => o.Article.Responsibility.Code));

            return result;
        }

        public override IDisplayablePropertiesGroupCollection GetDisplayablePropertiesGroupCollection(IItemPropertyMapper<Product> propertyMapper)
        {
            // Reset on every build because AddResponsibilityAttribute appends to this list;
            // without the reset repeated builds would stack duplicate actions.
            this.PropertyActions = new List<IPropertyAction>();
            var displayablePropertiesGroupCollection = new DisplayablePropertiesGroupCollection();
            var displayablePropertiesGroup = new DisplayablePropertiesGroup(Language.GetLang("LANG_GENERAL_MARKS"));
            displayablePropertiesGroup.AddRow(propertyMapper.GetProperty(x => x.Number));
            displayablePropertiesGroup.AddRow(propertyMapper.GetProperty(x => x.Name));
            displayablePropertiesGroup.AddRow(propertyMapper.GetProperty(x => x.ModelNumber));
            displayablePropertiesGroup.AddRow(propertyMapper.GetProperty(x => x.Make));
            var commentAttribute = propertyMapper.GetProperty(x => x.Comment);
            commentAttribute.OverrideControlType(ControlType.TextArea);
            displayablePropertiesGroup.AddRow(commentAttribute);
            var inProcurementAttribute = propertyMapper.GetProperty(x => x.InProcurement);
            displayablePropertiesGroup.AddRow(inProcurementAttribute);
            // Manufacturer and supplier are command properties showing the firm's Name; the main
            // window is passed as a delegate so it is looked up when the command runs.
            displayablePropertiesGroup.AddRow(this.DisplayablePropertyBuilder.GetCommandAttribute<Firm>(x => x.Manufacturer, propertyMapper, Language.GetLang("LANG_MANUFACTURER"), Language.GetLang("LANG_PRODUCT"), new SetManufacturerCommand(this.scope, () => GaltenixClient.Current.MainWindow, this.Item, this.firmBuilder, this.dialogService, this.firmPersister, this.userPermission), x => x.Name));
            displayablePropertiesGroup.AddRow(this.DisplayablePropertyBuilder.GetCommandAttribute<Firm>(x => x.Supplier, propertyMapper, Language.GetLang("LANG_SUPPLIER"), Language.GetLang("LANG_PRODUCT"), new SetProductSupplierCommand(this.scope, () => GaltenixClient.Current.MainWindow, this.Item, this.firmBuilder, this.dialogService, this.firmPersister, this.userPermission), x => x.Name));

            // Passing false leaves the checkbox's own read-only flag off, so its editability comes
            // from IsPropertyReadOnly.
            this.AddResponsibilityAttribute(propertyMapper, displayablePropertiesGroup, false);

            displayablePropertiesGroupCollection.AddGroup(displayablePropertiesGroup);

            // Prices need CanSeePrice, and then either tender rights other than Hide or a product
            // not in procurement. Example: CanSeePrice true and TenderRights Hide hides the group
            // when InProcurement is true and shows it when false.
            if (this.userPermission.CanSeePrice &&
                (this.userPermission.TenderRights != PermissionLevel.Hide ||
                !(bool)this.Item.GetValue(inProcurementAttribute)))
            {
                var pricesGroup = new DisplayablePropertiesGroup(Language.GetLang("LANG_PRICES"));
                pricesGroup.AddRow(propertyMapper.GetProperty(x => x.BudgetPrice));
                // A proxy definition carries the combo box control type and the currency choices
                // from settings.
                var currencyDefinition = propertyMapper.GetProperty(x => x.Currency).AsProxy();
                currencyDefinition.ControlType = ControlType.ComboBox;
                currencyDefinition.ValueChoices = this.settings.Currencies.Cast<object>().ToList();
                // Price and currency share one row.
                pricesGroup.AddRow(propertyMapper.GetProperty(x => x.Price), currencyDefinition);
                pricesGroup.AddRow(propertyMapper.GetProperty(x => x.CurrencyCalculatedPrice));
                displayablePropertiesGroupCollection.AddGroup(pricesGroup);
            }

            CompositeAttributesDisplayablePropertyHelper.AddCompositeAttributesToDisplayableProperties<Product>(propertyMapper, displayablePropertiesGroupCollection, this.itemCache, typeof(Product));

            var statusTypes = this.settings.StatusTypes;

            // No status group is added when settings list no status types; otherwise each type
            // gives one ClassificationEntry dropdown keyed by the type's Id.
            if (statusTypes.Any())
            {
                var statusGroup = new DisplayablePropertiesGroup(Language.GetLang("LANG_STATUS"));

                foreach (var statusType in statusTypes)
                {
                    var attributeDefinition = propertyMapper.GetExtraRelatedMapper<ClassificationEntry>(statusType.Id).ExposeAsAttribute;
                    // Only admins get an empty choice, and ValidateClassificationValue then
                    // accepts a null value.
                    attributeDefinition.OverrideIncludeEmptyValueChoice(this.userPermission.IsAdmin);
                    // Writes are routed through OnUpdateClassificationStatus so the value is
                    // validated and the options are refreshed.
                    this.OverrideSetValue(attributeDefinition, (def, product, value) => this.OnUpdateClassificationStatus(product, def, value));
                    statusGroup.AddRow(attributeDefinition);
                }

                displayablePropertiesGroupCollection.AddGroup(statusGroup);
            }

            return displayablePropertiesGroupCollection;
        }

        /// <summary>
        /// Must be called after PropertyActions has been assigned, since it appends to that list.
        /// It also overwrites both responsibility fields that later checks compare against.
        /// </summary>
        public void AddResponsibilityAttribute(IItemPropertyMapper<Product> mapper, DisplayablePropertiesGroup generalGroup, bool isCheckboxReadOnly)
        {
            this.responsibilityDropdownAttribute = mapper.GetProperty(x => x.Responsibility);

            this.responsibilityCheckboxAttribute = new CustomGetSetAttributeDefinition<Product>(
                Language.Get("LANG_RESPONSIBILITY"),
                Language.Get("LANG_CONNECTIONS"),
                "has_unique_responsibility",
                new AttributeType(AttributeDataType.Bool));

            this.responsibilityCheckboxAttribute.OverrideIsReadOnly(isCheckboxReadOnly);
            // The writable responsibilities are passed as a delegate, so the list is read when the
            // checkbox changes, not now.
            this.PropertyActions.Add(new UpdateResponsibilityOnCheckboxChanged<Product>(
                this.responsibilityCheckboxAttribute,
                this.responsibilityDropdownAttribute,
                () => this.settings.WritableResponsibilitiesForCurrentUser.AsList()));

            this.OverrideGetValue(
                this.responsibilityCheckboxAttribute,
                (definition, product) => product.Responsibility != null);

            this.OverrideSetValue(
                this.responsibilityCheckboxAttribute,
                (definition, product, value) =>
                {
                    // Ticking copies the article's responsibility into a product that has none
                    // (article R1, product none: product becomes R1), and leaves an existing one
                    // alone. Unticking clears it, so the dropdown falls back to the article's.
                    var hasMultipleResponsibilities = (bool)value;
                    if (hasMultipleResponsibilities)
                    {
                        if (product.Responsibility == null && product.Article != null)
                        {
                            product.Responsibility = product.Article.Responsibility;
                        }
                    }
                    else
                    {
                        product.Responsibility = null;
                    }
                });

            this.OverrideGetValue(
                this.responsibilityDropdownAttribute,
                (definition, product) => product.Responsibility ?? product.Article?.Responsibility);

            this.OverrideSetValue(
                this.responsibilityDropdownAttribute,
                (definition, product, value) => product.Responsibility = (Responsibility)value);

            this.responsibilityCheckboxAttribute
                .OverrideHelpTextConstant("LANG_PRODUCT_RESPONSIBILITY_TOOLTIP");

            // The dropdown's enabled state is tied to the checkbox through the checkbox's
            // StringId.
            this.responsibilityDropdownAttribute
                .OverrideEnabledDisabledById(this.responsibilityCheckboxAttribute.StringId);

            generalGroup.AddRow(this.responsibilityCheckboxAttribute, this.responsibilityDropdownAttribute);
        }

        private bool UserHasAccssToArticleResponsibility()
        {
            // Null entries are skipped and the match is by Code. If the item, article or its
            // responsibility is missing, the comparison is against a null code.
            return this.settings.WritableResponsibilitiesForCurrentUser.IgnoreNulls().Any(i =>
            {
                return i.Code == this.Item?.Article?.Responsibility?.Code;
            });
        }

        private void RefreshResponsibilityOptions(Product product)
        {
            // Does nothing unless the definition supports refreshing options, including while the
            // field is still null.
            if (this.responsibilityDropdownAttribute is IRefreshValueOptions attributeDefinition)
            {
                attributeDefinition.RefreshValueOptions(new[] { product });
            }
        }

        private void OnUpdateClassificationStatus(Product product, AttributeDefinition def, object value)
        {
            var select = def as DbRelationOptionsAttributeDefinition<Product, ClassificationEntry>;
            // An invalid value is dropped without a message: nothing is written and the options
            // are not refreshed.
            if (def != null && !this.ValidateClassificationValue(select, value))
            {
                return;
            }

            product.SetValue(def, value);

            // After the write, the options are reloaded for this product.
            if (def is IRefreshValueOptions attributeDefinition)
            {
                attributeDefinition.RefreshValueOptions(new[] { product });
            }
        }

        private bool ValidateClassificationValue(DbRelationOptionsAttributeDefinition<Product, ClassificationEntry> def, object value)
        {
            // including empty values is an admin-only operation and we allow empty values even if they can't be set
            if (def.AsDisplayableAttributeDefinition().IncludeEmptyValueChoice && value == null)
            {
                return true;
            }

            // Any other value, including null when the empty choice is off, must be among the
            // definition's current Options.
            if (!def.Options.Contains(value))
            {
                return false;
            }

            return true;
        }
    }
}
