/*
 * Supplies the lookup data that product property mappers show and edit. It lists currency names,
 * the default currency, the composite attributes aimed at products, product status
 * classifications, the responsibilities the current user may write, and the classification entries
 * open for writing. Most lists are read from the item cache and copied into a fresh list on each
 * get. The default currency comes from the preference service, and writable names and entries come
 * from the user and classification services.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using Domain.CompositeAttributes;
using Infrastructure.Extensions;
using Infrastructure.Preferences;

namespace Domain.Services.Products
{

    public class ProductPropertyMapperSettings : IProductPropertyMapperSettings,
                                                 IProductDisplayablePropertyMapperSettings
    {
        private readonly IUserResponsibilities userResponsibilities;

        private readonly IDbPreferenceService preferenceService;

        private readonly IItemCache itemCache;

        private readonly IClassificationService classificationService;

        public ProductPropertyMapperSettings(
            IUserResponsibilities userResponsibilities,
            IDbPreferenceService preferenceService,
            IItemCache itemCache,
            IClassificationService classificationService)
        {
            this.userResponsibilities = userResponsibilities;
            this.preferenceService = preferenceService;
            this.itemCache = itemCache;
            this.classificationService = classificationService;
        }

        public IEnumerable<string> Currencies
        {
            get
            {
                return this.itemCache.Items<Currency>().Select(i => i.Name).AsList();
            }
        }

        public string CurrentCurrency
        {
            get
            {
                return this.preferenceService.GetDefaultCurrency();
            }
        }

        public IEnumerable<CompositeAttribute> CompositeAttributes
        {
            get
            {
                // Only composite attributes whose target type matches the name mapped for Product
                // are kept, sorted by Position.
                return this.itemCache.Items<CompositeAttribute>()
                    .Where(compositeAttribute => compositeAttribute.TargetType.TechnicalEquals(Domain.NameToTypeMapping.GetNameForType<Product>()))
                    .OrderBy(compositeAttribute => compositeAttribute.Position)
                    .ToList();
            }
        }

        public IEnumerable<ClassificationType> StatusTypes
        {
            get
            {
                // A type must be both a product classification and a status to be listed.
                return this.itemCache.Items<ClassificationType>()
                    .Where(t => t.IsProductClassification && t.IsStatus)
                    .ToList();
            }
        }

        public IEnumerable<Responsibility> WritableResponsibilitiesForCurrentUser
        {
            get
            {
                // Responsibilities are matched by Code against the names the current user may
                // write for products.
                var writableResponsibilityNames = this.userResponsibilities.WritableResponsibilitiesForProducts;
                var ret = this.itemCache.Items<Responsibility>()
                    .Where(r => writableResponsibilityNames.Contains(r.Code)).AsList();
                // An empty string in the writable names has no cached responsibility to match.
                // Instead the result gets a null entry at the front, so with writable names "",
                // "A" the list is null followed by the responsibility coded "A".
                if (writableResponsibilityNames.Contains(string.Empty))
                {
                    ret.Insert(0, null);
                }

                return ret;
            }
        }

        public IEnumerable<ClassificationEntry> GetAvailableClassificationEntries(IEnumerable<Product> selectedProducts, ClassificationType classificationType)
        {
            // Entries are restricted to those the classification service allows at Write level for
            // the given products and type.
            return this.classificationService.GetAvailableClassificationEntriesForResponsibility(selectedProducts, classificationType, PermissionLevel.Write).AsList();
        }
    }
}
