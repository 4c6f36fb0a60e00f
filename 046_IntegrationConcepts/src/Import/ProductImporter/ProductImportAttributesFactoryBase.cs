/*
 * Builds the product import attribute dictionary, keyed by ordinal StringId, in two steps. The
 * sealed Build first adds a currency attribute when the mapper exposes a Currency property, then
 * merges in the product-specific attributes from the subclass's BuildCustom. Subclasses may change
 * only the currency long label, through GetCurrencyLongLabel, which is called during Build. The
 * nested CurrencyImportAttribute offers the cached currencies as a fixed option list and converts
 * cell text to a currency name.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Domain.Services;
using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts.Import.Validators;
using Integration.Concepts.Import.ValueConverters;

namespace Integration.Concepts.Import.ProductImporter
{
    public abstract class ProductImportAttributesFactoryBase : ImportAttributesFactoryBase<Product>
    {
        private readonly IItemPropertyMapper<Product> propertyMapper;
        private readonly IItemCache itemCache;

        protected ProductImportAttributesFactoryBase(IItemPropertyMapper<Product> propertyMapper, IItemCache itemCache)
        {
            this.propertyMapper = propertyMapper;
            this.itemCache = itemCache;
        }

        /// <summary>
        /// Sealed, so every subclass keeps the currency-first order and supplies its own entries
        /// only through BuildCustom.
        /// </summary>
        protected sealed override IReadOnlyDictionary<string, IImportAttribute> Build()
        {
            var result = new Dictionary<string, IImportAttribute>(System.StringComparer.Ordinal);
            var currencyDef = propertyMapper.GetProperty(product => product.Currency);
            // When the mapper has no Currency property, no currency attribute is registered at
            // all.
            if (currencyDef != null)
            {
                var currencyAttribute = new CurrencyImportAttribute(currencyDef, itemCache.Items<Currency>(), GetCurrencyLongLabel(currencyDef));
                result.Add(currencyDef.StringId, currencyAttribute);
            }
            result.AddRange(BuildCustom());
            return result;
        }

        /// <summary>
        /// Defaults to the definition's LongLabel; overrides may supply a richer label.
        /// </summary>
        protected virtual string GetCurrencyLongLabel(AttributeDefinition def)
        {
            return def.LongLabel;
        }

        protected abstract IReadOnlyDictionary<string, IImportAttribute> BuildCustom();

        private sealed class CurrencyImportAttribute : ImportAttributeBase, IHasOptionsAttribute
        {
            private readonly IEnumerable<Currency> currencies;

            /// <summary>
            /// The currencies are copied into a list once, so the options and the converter both
            /// work from the same snapshot of the item cache.
            /// </summary>
            public CurrencyImportAttribute(AttributeDefinition currencyDef, IEnumerable<Currency> currencies, string longLabel) : base(currencyDef)
            {
                var currenciesClone = currencies.ToList();
                this.currencies = currenciesClone;
                IsFixedSetOfOptions = true;
                // Validation is a no-op here; an unknown currency is reported by the converter's
                // error result instead.
                Validator = new NonValidator();
                Converter = new StringToProductCurrencyConverter(currenciesClone);
                LabelLong = longLabel;
            }

            public override IImportValidator Validator { get; }

            public override IImportValueConverter Converter { get; }

            public bool IsFixedSetOfOptions { get; }

            public IEnumerable<object> GetOptions(object forItem)
            {
                // Options are the currency names, which are also the values the converter returns
                // on a match.
                return currencies.Select(x => x.Name).AsList();
            }
        }
    }
}
