/*
 * Builds the property-pane layout for a product. It has a general group with identification
 * fields, a multi-line comment, a procurement flag, and manufacturer and supplier pickers backed
 * by commands, followed by an optional prices group. The definition list adds the related
 * article's base properties to the groups' definitions. Whether prices show depends on the current
 * user's tender rights and on the product's procurement flag.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Notification;
using Domain;
using Frontend.Controls.WPF.Property;
using Frontend.WPF.Icons;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Property.Model;
using Torvoza.Galtenix.Library;
using SYVARO.Firms.Commands;
using ProjectBase = Torvoza.Galtenix.Classes.ProjectBase;

namespace SYVARO.PropertyPane.Provider.DbParametricItem {
    public class ProductDisplayablePropertiesProvider : DbParametricItemDisplayablePropertiesProvider<Product> {
        private readonly Mediator scope;

        /// <summary>
        /// Uses the shared Mediator instance as the scope for the manufacturer and supplier
        /// commands.
        /// </summary>
        public ProductDisplayablePropertiesProvider(Product forItem) : this(Mediator.Instance, forItem) { }
        public ProductDisplayablePropertiesProvider(Mediator scope, Product forItem) : base(forItem, new SqlExecuter()) {
            this.scope = scope;
        }

        /// <summary>
        /// Read once, when the field is initialized, so a later change of the current user does not
        /// affect this provider.
        /// </summary>
        readonly IUserPermission user = ProjectBase.CurrentInstance.CurrentUser;

        public override object Icon => IconManager.GetProductImage("Product32");
        /// <summary>
        /// Example: a product numbered P1 named Pump with no article shows the localized product
        /// word, then "P1 Pump", then the article word with an empty number in brackets.
        /// </summary>
        public override string Label => $"{Torvoza.Galtenix.Language.Language.GetLang("LANG_PRODUCT")}: {Item.Number} {Item.Name} [{Torvoza.Galtenix.Language.Language.GetLang("LANG_ARTICLE")}: {Item.Article?.Number ?? string.Empty}]";
        public override bool IsReadOnly => Item.IsReadOnly;

        public override IList<IDisplayablePropertyDefinition> GetDisplayablePropertyDefinitions() {
            var mapper = Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Product>();
            // Starts from the definitions of the grouped layout, then appends the article's base
            // properties through AddRangeUnique.
            var properties = GetDisplayablePropertiesGroupCollection().Definitions.ToList();
            properties.AddRangeUnique(mapper.GetRelatedMapper(x => x.Article).GetBaseProperties());

            return properties;
        }

        public override IDisplayablePropertiesGroupCollection GetDisplayablePropertiesGroupCollection(ItemPropertyMapper<Product> mapper) {
            var propertyCollection = new DisplayablePropertiesGroupCollection();

            var groupGeneral = new DisplayablePropertiesGroup(Torvoza.Galtenix.Language.Language.GetLang("LANG_GENERAL_MARKS"));
            groupGeneral.AddRow(mapper.GetProperty(x => x.Number));
            groupGeneral.AddRow(mapper.GetProperty(x => x.Name));
            groupGeneral.AddRow(mapper.GetProperty(x => x.ModelNumber));
            groupGeneral.AddRow(mapper.GetProperty(x => x.Make));
            var comment = mapper.GetProperty(x => x.Comment);
            // Overrides the mapper's control type so the comment is edited as multi-line text.
            comment.ControlType = ControlType.MultiLineString;
            groupGeneral.AddRow(comment);
            var inProcurement = mapper.GetProperty(x => x.InProcurement);
            groupGeneral.AddRow(inProcurement);
            // Each picker is bound to a command that receives this product and shows the chosen
            // firm's Name.
            groupGeneral.AddRow(DisplayablePropertyBuilder.GetCommandAttribute<Domain.Firm>(x => x.Manufacturer, mapper, Torvoza.Galtenix.Language.Language.GetLang("LANG_MANUFACTURER"), Torvoza.Galtenix.Language.Language.GetLang("LANG_PRODUCT"), new SetManufacturerCommand(scope, Item), p => p.Name));
            groupGeneral.AddRow(DisplayablePropertyBuilder.GetCommandAttribute<Domain.Firm>(x => x.Supplier, mapper, Torvoza.Galtenix.Language.Language.GetLang("LANG_SUPPLIER"), Torvoza.Galtenix.Language.Language.GetLang("LANG_PRODUCT"), new SetProductSupplierCommand(scope, Item), p => p.Name));

            propertyCollection.AddGroup(groupGeneral);

            // Prices are hidden only when tender rights equal 4 and the product is in procurement.
            // For example, rights of 4 with the flag false still show them.
            if (user.TenderRights != 4 || !(bool)Item.GetValue(inProcurement)) {
                var groupPrices = new DisplayablePropertiesGroup(Torvoza.Galtenix.Language.Language.GetLang("LANG_PRICES"));
                groupPrices.AddRow(mapper.GetProperty(x => x.BudgetPrice));
                // Price and currency share one row.
                groupPrices.AddRow(mapper.GetProperty(x => x.Price), mapper.GetProperty(x => x.Currency));
                groupPrices.AddRow(mapper.GetProperty(x => x.CurrencyCalculatedPrice));

                propertyCollection.AddGroup(groupPrices);
            }

            return propertyCollection;
        }
    }
}
