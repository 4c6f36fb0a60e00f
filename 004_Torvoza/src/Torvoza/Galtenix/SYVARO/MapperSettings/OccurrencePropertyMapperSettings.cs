/*
 * Supplies the occurrence property mapper with lookup lists and with options that depend on the
 * selected occurrences. The lists are read from the current project's item cache on each access.
 * The selection-based methods query the database through item mappers, delegate to the injected
 * article swapper, or pass through to the classification service. An empty selection gives null
 * for products but empty lists for swappable articles and primary systems.
 */
using Domain;
using Domain.DynGui;
using Domain.Services;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.ORM;
using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.SYVARO.MapperSettings
{
    public class OccurrencePropertyMapperSettings : IOccurrencePropertyMapperSettings
    {
        private readonly IArticleSwapper swapper;
        private readonly IClassificationService classificationService;

        public OccurrencePropertyMapperSettings(IArticleSwapper swapper, IClassificationService classificationService)
        {
            this.swapper = swapper;
            this.classificationService = classificationService;
        }

        public IList<OccurrenceOwner> OccurrenceOwners => ProjectBase.CurrentInstance.Cache.Items<OccurrenceOwner>();

        public IList<OccurrencePriority> OccurrencePriorities => ProjectBase.CurrentInstance.Cache.Items<OccurrencePriority>();

        public WindowCache ArticleInstanceWindowCache => ProjectBase.CurrentInstance.AppData.ArticleInstanceWindowCache;

        public IList<SubArticleCategory> SubArticleCategories => ProjectBase.CurrentInstance.Cache.Items<SubArticleCategory>();

        /// <summary>
        /// Admits two kinds of type: number-giving system classifications that are not item
        /// classifications, and occurrence classifications that are not statuses; StatusTypes takes
        /// the occurrence classifications that are statuses.
        /// </summary>
        public IList<ClassificationType> ClassificationTypes => ProjectBase.CurrentInstance.Cache.Items<ClassificationType>().Where(ct => (ct.IsSystemClassification && !ct.IsItemClassification && ct.IsNumberGiving) || (ct.IsOccurrenceClassification && !ct.IsStatus)).ToList();

        public IList<ClassificationType> StatusTypes => ProjectBase.CurrentInstance.Cache.Items<ClassificationType>().Where(t => t.IsOccurrenceClassification && t.IsStatus).ToList();

        public IList<CompositeAttribute> CompositeAttributes
        {
            get
            {
                return
                    ProjectBase.CurrentInstance.Cache.Items<CompositeAttribute>()
                        .Where(
                            compositeAttribute =>
                                compositeAttribute.TargetType ==
                                NameToTypeMapping.GetNameForType(typeof (Occurrence)).ToLowerInvariant()).OrderBy(
                                    compositeAttribute => compositeAttribute.Position).ToList();
            }
        }

        public IList<Responsibility> Responsibilities => ProjectBase.CurrentInstance.Cache.Items<Responsibility>();
        /// <summary>
        /// Built like the article version but from the user's writable occurrence responsibilities;
        /// an empty name still yields a leading null entry.
        /// </summary>
        public IList<Responsibility> WritableResponsibilitiesForCurrentUser
        {
            get
            {
                var writableResponsibilityNames = ProjectBase.CurrentInstance.CurrentUser.WritableResponsibilitiesForOccurrences.Select(x => x.Item1);
                var result =
                    ProjectBase.CurrentInstance.Cache.Items<Responsibility>()
                        .Where(r => writableResponsibilityNames.Contains(r.Code))
                        .ToList();

                if (writableResponsibilityNames.Contains(string.Empty))
                {
                    result.Insert(0, null);
                }

                return result;
            }
        }

        public IList<Product> GetProductsForOccurrences(IEnumerable<Occurrence> occurrences)
        {
            var occurrencesArray = occurrences as Occurrence[] ?? occurrences.ToArray();
            if (!occurrencesArray.Any())
                return null;

            var articleIds = new List<int>();
            // Takes each article id from the loaded Article when present, or else from the raw
            // foreign key value stored on the occurrence, so unloaded relations still count;
            // occurrences with neither add nothing.
            foreach (var occurrence in occurrencesArray)
            {
                if (occurrence.Article != null)
                {
                    articleIds.Add(occurrence.Article.Id);
                }
                else
                {
                    var articleAttribute =
                        DbItemMapperManager.GetInstance<Occurrence>()
                            .GetRelation<Article>(x => x.Article)
                            .ForeignKeyDefinition;
                    var articleId = occurrence.GetValue(articleAttribute);
                    if (articleId != null)
                    {
                        // The stored foreign key is unboxed as int, so a value of any other boxed
                        // type throws here.
                        articleIds.Add((int)articleId);
                    }
                }
            }

            // Occurrences pointing at different articles share no product list; repeated ids count
            // once, e.g. ids [5, 5] pass.
            if(articleIds.Distinct().Count() > 1)
                return null;

            // A lone occurrence without an article id falls back to its own Product, which may
            // itself be null.
            if (articleIds.Count == 0 && occurrencesArray.Count() == 1)
                return new List<Product>() {occurrencesArray.First().Product};

            // Several items that all lack an article share no product list either.
            if (articleIds.Count == 0)
                return null;

            // Occurrences lacking an article do not block this path, so [article 5, no article]
            // still yields article 5's products.
            var productMapper = DbItemMapperBuilder.Create<Product>();
            DbAttributeDefinition articleIdAttribute =
                DbItemMapperManager.GetInstance<Product>().GetProperty<int>(x => x.ArticleId);
            // articleIds is never empty here, so First always has a value.
            return productMapper.GetItemsDefaultAttributes(new DbFilter(new DbFilterAttribute(articleIdAttribute,
                articleIds.First())));
        }

        public IList<Article> GetSwappableArticleForOccurrences(IEnumerable<Occurrence> occurrences,
            SubArticleCategory subArticleCategory)
        {
            var occurrenceList = occurrences.FastToIList();
            // An empty selection returns an empty list without calling the swapper.
            if (!occurrenceList.Any())
            {
                return new List<Article>();
            }

            return swapper.GetArticlesToSwapForSubArticleCateogry(occurrenceList, subArticleCategory).ToList();
        }

        public IList<PrimarySystem> GetPrimarySystemOptionsForOccurrences(IEnumerable<Occurrence> occurrences)
        {
            var occurrencesList = occurrences.FastToIList();
            if (!occurrencesList.Any())
            {
                return new List<PrimarySystem>();
            }

            // Selects systems mapped to every selected occurrence: ids fill the IN list and HAVING
            // count(*) must equal the selection size, e.g. occurrences 3 and 7 give only systems
            // linked to both. The count holds only while each system/occurrence pair appears once
            // in the map and the selection has no repeated occurrences.
            var mapper = new DbItemMapperBuilder<PrimarySystem>();
            return
                mapper.GetItems(
                    new DbFilter("id IN (SELECT system_id FROM system_occurrence_map WHERE occurrence_id IN ({0}) GROUP BY system_id HAVING count(*) = {1})".FormatWith(
                        string.Join(", ", occurrencesList.Select(o => o.Id)),
                        occurrencesList.Count())
                        ));
        }

        /// <summary>
        /// Passes the selection and type straight to the classification service.
        /// </summary>
        public IList<ClassificationEntry> GetAvailableClassificationEntries(IEnumerable<Occurrence> selectedOccurrences, ClassificationType classificationType)
        {
            return classificationService.GetAvailableClassificationEntries(selectedOccurrences, classificationType);
        }
    }
}
