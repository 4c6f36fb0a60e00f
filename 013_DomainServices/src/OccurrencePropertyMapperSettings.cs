/*
 * Supplies the option lists and lookups that the occurrence property mapper needs. Most list
 * properties read the item cache on every access and return a new list, so their results follow
 * changes in the cache. The methods narrow options to what fits a given selection of occurrences,
 * using the swapper, a SQL filter, the classification service or the product service.
 */
using Domain.CompositeAttributes;
using Domain.DynGui;
using Domain.Services.Products;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain.Services
{
    public class OccurrencePropertyMapperSettings : IOccurrencePropertyMapperSettings, IOccurrenceDisplayablePropertyMapperSettings
    {
        private readonly IArticleSwapper swapper;
        private readonly IItemCache itemCache;
        private readonly IWindowCacheProvider windowCacheProvider;
        private readonly IUserResponsibilities userResponsibilities;
        /// <summary>
        /// The builder factory and the product service are Lazy and are resolved only on first use.
        /// </summary>
        private readonly Lazy<IDbItemBuilderFactory> itemMapperBuilderFactory;
        private readonly Lazy<IProductService> productService;
        private readonly IClassificationService classificationService;

        public OccurrencePropertyMapperSettings(
            IArticleSwapper swapper,
            IItemCache itemCache,
            IWindowCacheProvider windowCacheProvider,
            IUserResponsibilities userResponsibilities,
            Lazy<IDbItemBuilderFactory> itemMapperBuilderFactory,
            Lazy<IProductService> productService,
            IClassificationService classificationService,
            IClassificationDepthHelper classificationDepthHelper)
        {
            this.swapper = swapper;
            this.itemCache = itemCache;
            this.windowCacheProvider = windowCacheProvider;
            this.userResponsibilities = userResponsibilities;
            this.itemMapperBuilderFactory = itemMapperBuilderFactory;
            this.productService = productService;
            this.classificationService = classificationService;
            ClassificationDepthHelper = classificationDepthHelper;
        }

        public IEnumerable<OccurrenceOwner> OccurrenceOwners
        {
            get { return itemCache.Items<OccurrenceOwner>().ToList(); }
        }

        public IEnumerable<OccurrencePriority> OccurrencePriorities
        {
            get { return itemCache.Items<OccurrencePriority>().ToList(); }
        }

        public WindowCache ArticleInstanceWindowCache
        {
            get { return windowCacheProvider.ArticleInstanceWindowCache; }
        }

        public IEnumerable<SubArticleCategory> SubArticleCategories
        {
            get { return itemCache.Items<SubArticleCategory>().ToList(); }
        }

        public IEnumerable<ClassificationType> ClassificationTypes
        {
            // && binds tighter than ||. A type qualifies if it is a number-giving system
            // classification that is not an item classification, or if it is an occurrence
            // classification that is not a status.
            get { return itemCache.Items<ClassificationType>().Where(ct => ct.IsSystemClassification && !ct.IsItemClassification && ct.IsNumberGiving
                                                                    || ct.IsOccurrenceClassification && !ct.IsStatus).ToList(); }
        }

        public IClassificationDepthHelper ClassificationDepthHelper { get; }

        public IEnumerable<ClassificationType> StatusTypes
        {
            // This is the counterpart of the occurrence part of ClassificationTypes: only
            // occurrence classifications flagged as a status.
            get { return itemCache.Items<ClassificationType>().Where(t => t.IsOccurrenceClassification && t.IsStatus).ToList(); }
        }

        public IEnumerable<CompositeAttribute> CompositeAttributes
        {
            get
            {
                // Keeps only composite attributes whose target type matches the name mapped for
                // Occurrence, sorted by Position.
                return itemCache.Items<CompositeAttribute>()
                    .Where(compositeAttribute => compositeAttribute.TargetType.TechnicalEquals(Domain.NameToTypeMapping.GetNameForType<Occurrence>()))
                    .OrderBy(compositeAttribute => compositeAttribute.Position)
                    .ToList();
            }
        }

        public IEnumerable<Responsibility> WritableResponsibilitiesForCurrentUser
        {
            get
            {
                IEnumerable<string> writableResponsibilityNames = userResponsibilities.WritableResponsibilitiesForOccurrences;

                var result = itemCache.Items<Responsibility>()
                    .Where(r => writableResponsibilityNames.Contains(r.Code))
                    .ToList();

                // An empty name among the writable names adds a null entry at the front of the
                // result.
                if(writableResponsibilityNames.Contains(string.Empty))
                {
                    result.Insert(0, null);
                }
                   
                return result;
            }
        }

        public IEnumerable<Article> GetSwappableArticleForOccurrences(IEnumerable<Occurrence> occurrences, SubArticleCategory subArticleCategory)
        {
            var selectedOccurrences = occurrences.AsList();

            // An empty selection returns an empty list without calling the swapper.
            if (!selectedOccurrences.Any())
            {
                return new List<Article>();
            }

            return swapper.GetArticlesToSwapForSubArticleCateogry(selectedOccurrences, subArticleCategory).AsList();
        }

        public IEnumerable<PrimarySystem> GetPrimarySystemOptionsForOccurrences(IEnumerable<Occurrence> occurrences)
        {
            var selectedOccurrences = occurrences.AsList();

            // Returning early avoids building an IN () clause with no ids, which is not valid SQL.
            if (!selectedOccurrences.Any())
            {
                return new List<PrimarySystem>();
            }

            // Keeps only the systems linked to every selected occurrence by grouping map rows per
            // system and requiring a count equal to the selection size. With occurrences 3 and 5,
            // a system mapped to both has count 2 and is kept; a system mapped only to 3 has count
            // 1 and is dropped.
            return itemMapperBuilderFactory.Value.Get<PrimarySystem>().GetItems(
                new Infrastructure.ORM.DbFilter(string.Format(@"id IN " +
                                                                        "(SELECT system_id FROM system_occurrence_map WHERE occurrence_id " +
                                                                        "IN ({0}) GROUP BY system_id HAVING count(*) = {1})",
                                                                        string.Join(", ", selectedOccurrences.Select(o => o.Id)),
                                                                        selectedOccurrences.Count())));
        }

        public IEnumerable<ClassificationEntry> GetAvailableClassificationEntries(IEnumerable<Occurrence> selectedOccurrences, ClassificationType classificationType)
        {
            // Passes PermissionLevel.Modify for the selection and type, and materializes the
            // result as a list.
            return classificationService.GetAvailableClassificationEntriesForResponsibility<Occurrence>(
                selectedOccurrences, classificationType, PermissionLevel.Modify).AsList();
        }

        public IEnumerable<Product> GetProductsForOccurrences(IEnumerable<Occurrence> occurrences)
        {
            return productService.Value.GetProductAlternativesFor(occurrences);
        }
    }
}
