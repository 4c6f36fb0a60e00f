/*
 * Builds the list of attributes that Product items expose for display and filtering, all inside
 * the constructor. It registers database columns, computed SQL select expressions, in-memory
 * function attributes and related mappers, mostly under the general marks group. Price attributes
 * are added only when the user may see prices, and tender-corrected prices also need tender read
 * rights. Each status type gets its own classification mapping, then composite attributes are
 * added, and article specification attributes follow when article settings are supplied. Several
 * attributes get option lists computed from the selected products and the settings object.
 */
using System.Linq;

using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.ORM.Relations;

using Languages;

using Domain.DynGui;
using Domain.CompositeAttributes;

namespace Domain
{
    public class ProductPropertyMapper : ItemPropertyMapper<Product>
    {
        public IProductPropertyMapperSettings ProductMapperSettings { get; }

        /// <summary>
        /// Passes null article settings, which skips the article mapper and specification
        /// attributes at the end of the main constructor.
        /// </summary>
        public ProductPropertyMapper(IItemPropertyMapperFactory mapperFactory, IProductPropertyMapperSettings productMapperSettings, IUserPermission userPermission)
            :this(mapperFactory, null, productMapperSettings, userPermission)
        {
        }

        public ProductPropertyMapper(IItemPropertyMapperFactory mapperFactory, IArticlePropertyMapperSettings articleMapperSettings, IProductPropertyMapperSettings productMapperSettings, IUserPermission userPermission)
            : base(mapperFactory)
        {
            ProductMapperSettings = productMapperSettings;

            // Names of columns to leave out: without price permission, price, currency and
            // currency_calculated_price are never added; an empty array filters nothing.
            var filteredProperties = userPermission.CanSeePrice ? new string[0] : new[] { "price", "currency", "currency_calculated_price" };
            AddAllPropertiesFromDbMapper(Language.Get("LANG_GENERAL_MARKS"), filteredProperties);

            if (userPermission.CanSeePrice)
            {
                var quoteCurrency = ProductMapperSettings.CurrentCurrency;
                // GetProperty depends on currency_calculated_price having been added just above,
                // which only happens inside this price-visible branch.
                GetProperty(x => x.CurrencyCalculatedPrice).OverrideLabel($"{Language.Get("LANG_UNIT_PRICE")} ({quoteCurrency})");

                if (userPermission.TenderRights.HasReadPermission())
                {
                    // SQL computed per row alias p: price converted to base currency plus the
                    // offered price correction, each null counted as 0; a converted price of 100
                    // with no correction gives 100.
                    AddProperty(NewSelectAttribute("corrected_price",
                        p => $"coalesce(value_to_base_currency({p}.price, {p}.currency), 0) + coalesce(offered_article_price_correction({p}.id), 0)", AttributeDataType.Money,
                        $"{Language.Get("LANG_CORRECTED_UNIT_PRICE")} ({quoteCurrency})"), Language.Get("LANG_GENERAL_MARKS"));

                    // Same sum as corrected_price plus present_value for the row, again with each
                    // null treated as 0.
                    AddProperty(NewSelectAttribute("lifetime_cost_price",
                        p => $"coalesce(value_to_base_currency({p}.price, {p}.currency), 0) + coalesce(offered_article_price_correction({p}.id), 0) + coalesce(present_value({p}.id), 0)", AttributeDataType.Money,
                        $"{Language.Get("LANG_PRESENT_VALUE")} ({quoteCurrency})"), Language.Get("LANG_GENERAL_MARKS"));
                }
            }


            AddRelatedMapper(x => x.Manufacturer, Language.Get("LANG_MANUFACTURER")).WithAttributeGroupConstant("LANG_GENERAL_MARKS");
            AddRelatedMapper(x => x.Supplier, Language.Get("LANG_SUPPLIER")).WithAttributeGroupConstant("LANG_GENERAL_MARKS");

            // Evaluated in memory: true when TenderId has a value, declared as depending on the
            // TenderId attribute and bound to InProcurement.
            var attribTenderId = new FunctionAttributeDefinition<Product, bool>("is_in_tender",
                Language.Get("LANG_IN_TENDER"),
                product => product.TenderId.HasValue,
                new AttributeDefinition[] { GetProperty(p => p.TenderId) },
                new AttributeType(AttributeDataType.Bool));
            attribTenderId.BindTo(x => x.InProcurement);
            attribTenderId.OverrideAttributeGroupConstant("LANG_GENERAL_MARKS");

            AddProperty(attribTenderId, Language.Get("LANG_GENERAL_MARKS"));

            if (userPermission.CanSeePrice)
            {
                // Reads the linked Article's price, yielding null when no Article is present; it
                // depends on the Article property.
                var attribBudgetPrice = new FunctionAttributeDefinition<Product, decimal?>(
                    "budget_price",
                    Language.Get("LANG_BUDGET_PRICE"),
                    p => p.Article?.Price,
                    new AttributeDefinition[] { GetProperty(x => x.Article) },
                    new AttributeType(AttributeDataType.Money));

                attribBudgetPrice.OverrideNumberOfDigits(14).OverridePrecision(2);
                attribBudgetPrice.BindTo(x => x.BudgetPrice);
                AddProperty(attribBudgetPrice, Language.Get("LANG_GENERAL_MARKS"));
            }

            // Extra ProductClassificationMap rows are joined on ProductId and pinned to this
            // status type's id by a static value, so each type becomes a separate related mapper
            // under the statuses group.
            foreach (var classificationType in ProductMapperSettings.StatusTypes)
            {
                var mapping = NewExtraProperty<ProductClassificationMap>()
                        .ForeignKey(x => x.ProductId)
                        .AddStaticValue(x => x.ClassificationTypeId, classificationType.Id);
                    
                AddRelatedMapper(map => map.ClassificationEntry, mapping, classificationType.Name.ToFormattableOrEmpty())
                    .WithAttributeGroupConstant("LANG_STATUSES");

                // The extra mapper is looked up by the same type id; its options come from the
                // settings for the selected products and show each entry's DisplayValue.
                GetExtraRelatedMapper<ClassificationEntry>(classificationType.Id)
                    .AsDynamicValueOptionsAttribute<Product, string>($"{classificationType.Name}", Language.Get("LANG_STATUS"), products =>
                            ProductMapperSettings.GetAvailableClassificationEntries(products, classificationType).AsList(),
                        entry => entry.DisplayValue, false);
            }
            
            // True only when comment is neither null nor an empty string.
            AddProperty(NewSelectAttribute("has_comment", @alias => $"(COALESCE({@alias}.comment, '') <> '')", AttributeDataType.Bool, Language.Get("LANG_HAS_COMMENT")), Language.Get("LANG_GENERAL_MARKS"));
            // Checks for at least one file map row for the product id; the images flag below does
            // the same with the image table.
            AddProperty(NewSelectAttribute("has_docs", @alias => $"EXISTS(SELECT 1 FROM offered_article_file_map file WHERE file.offered_article_id = {@alias}.id LIMIT 1)", AttributeDataType.Bool, Language.Get("LANG_HAS_DOCUMENTS")), Language.Get("LANG_GENERAL_MARKS"));
            AddProperty(NewSelectAttribute("has_images", @alias => $"EXISTS(SELECT 1 FROM offered_article_image img WHERE img.offered_article_id = {@alias}.id LIMIT 1)", AttributeDataType.Bool, Language.Get("LANG_HAS_IMAGES")), Language.Get("LANG_GENERAL_MARKS"));

            CompositeAttributesPropertyMapperHelper<Product>.GetCompositeAttributesToPropertyMapper(ProductMapperSettings.CompositeAttributes, this, attributedef => AddProperty(attributedef, attributedef.AttributeGroupFormat));
            
            AddRelatedMapper(x => x.Responsibility, Language.Get("LANG_RESPONSIBILITY")).WithAttributeGroupConstant("LANG_GENERAL_MARKS");
            // If every selected product shares one effective responsibility code (its own, else
            // its Article's), that responsibility is added to the user's writable ones,
            // deduplicated and sorted by code, so the current value stays selectable; e.g. both
            // "A" with writable [B] gives [A, B]. No products or mixed codes yield only the
            // writable list.
            this.GetRelatedMapper((Product x) => x.Responsibility)
                .AsDynamicValueOptionsAttribute<Product, string>(Language.Empty,
                    Language.Get("LANG_CODING"), products =>
                    {
                        var productList = products.AsList();
                        var firstProduct = productList.FirstOrDefault();
                        var firstresponsibility = firstProduct?.Responsibility ?? firstProduct?.Article?.Responsibility;
                        if (firstProduct != null && productList.All(i => (i?.Responsibility ?? i?.Article?.Responsibility)?.Code == firstresponsibility?.Code))
                        {
                            return productMapperSettings.WritableResponsibilitiesForCurrentUser.ToList().AddAndReturnList(firstresponsibility).DistinctBy(i => i?.Code).OrderBy(i => i?.Code).AsList();
                        }
                        return productMapperSettings.WritableResponsibilitiesForCurrentUser.AsList();
                    }, 
                    x => x.CodeAndName, false);

            if (articleMapperSettings != null)
            {                
                AddRelatedMapper(x => x.Article, Language.Get("LANG_ARTICLE")).WithVisibility(PropertyMapperInfoVisibility.OnlyGrid);
                
                // Specification attributes come from the article cache, joined through product_id
                // and labelled by flag name.
                var prodDataAttributes = articleMapperSettings.ArticleSpecificationCache.BuildDynamicDataAttributes<Domain.Product, ProductData>((flag, group) => flag.Name.ToFormattableOrEmpty(),
                "product_id");

                AddPropertiesToGroup(prodDataAttributes, Language.Get("LANG_SPESIFICATION"));
            }
        }
    }
}
