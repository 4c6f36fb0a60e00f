/*
 * Turns article-level linked instance groups into ArticleGroup rows. MapSpecific picks a private
 * MapFrom overload by the group's runtime type. Each overload fills the modelled and planned sides
 * and uses string.Empty for a side that has no data. The base GroupingMapper then attaches
 * commands and mapped children. Only groups whose GroupedBy is Article pass the base CanMap.
 */
using System.Linq;
using Integration.Components.Grouping;
using Integration.Components;

namespace Galtenix.Components.UI.Views.Mapping
{
    public class ArticleGroupingMapper : GroupingMapper<ArticleGroup>
    {
        public ArticleGroupingMapper()
            : base(GroupBy.Article)
        { }

        /// <summary>
        /// The casts are tried in order, and the first that succeeds decides the mapping. A group
        /// of any other type ends in ArticleGroupUnknownException.
        /// </summary>
        protected override ArticleGroup MapSpecific(LinkedInstancesGroup group)
        {
            var modelledOnlyArticleGroup = group as ModelledOnlyArticleGroup;
            if (modelledOnlyArticleGroup != null)
            {
                return MapFrom(modelledOnlyArticleGroup);
            }
            var plannedOnlyArticleGroup = group as PlannedOnlyArticleGroup;
            if (plannedOnlyArticleGroup != null)
            {
                return MapFrom(plannedOnlyArticleGroup);
            }

            var linkedArticleGroup = group as LinkedArticleGroup;
            if (linkedArticleGroup != null)
            {
                return MapFrom(linkedArticleGroup);
            }

            throw new ArticleGroupUnknownException("Cannot map the article group to a known type");
        }

        /// <summary>
        /// Planned id and description are empty, yet the planned quantity still comes from the
        /// group, so the quantity mismatch flag compares both counts.
        /// </summary>
        private ArticleGroup MapFrom(ModelledOnlyArticleGroup group)
        {
            var modelledArticle = group.GetModelledArticle();
            return new ArticleGroup(
                modelledArticle.Id,
                modelledArticle.Description,
                group.NumberOfModelledInstances,
                string.Empty,
                string.Empty,
                group.QuantityFromPlannedOccurrences)
            {
                SupportsImages = true,
                ModelledInstances = group.GetModelledInstances().Select(i => i.Id)
            };
        }
        /// <summary>
        /// There is no modelled data here, so SupportsImages keeps the base false and
        /// ModelledInstances stays the empty list set by Group.
        /// </summary>
        private ArticleGroup MapFrom(PlannedOnlyArticleGroup group)
        {
            return new ArticleGroup(string.Empty, string.Empty, group.NumberOfModelledInstances, group.GetArticleId(), BuildPlannedArticleLabel(group), group.QuantityFromPlannedOccurrences);
        }
        private ArticleGroup MapFrom(LinkedArticleGroup group)
        {
            var modelledArticle = group.GetModelledArticle();
            return new ArticleGroup(
                modelledArticle.Id,
                modelledArticle.Description,
                group.NumberOfModelledInstances,
                BuildPlannedArticleIds(group),
                BuildPlannedArticleLabel(group),
                group.QuantityFromPlannedOccurrences)
            {
                SupportsImages = true,
                ModelledInstances = group.GetModelledInstances().Select(i => i.Id)
            };
        }

        /// <summary>
        /// Empty planned articles and repeated descriptions are dropped before joining, so Door,
        /// Door, Window yields two entries; if every description is blank the label is empty.
        /// </summary>
        private string BuildPlannedArticleLabel(Integration.Components.Grouping.ArticleGroup group)
        {
            return BuildLabel(group.GetPlannedArticles().Where(p => !p.IsEmpty()).Select(p => p.Description).Distinct());
        }

        private string BuildPlannedArticleIds(Integration.Components.Grouping.ArticleGroup group)
        {
            return BuildLabel(group.GetPlannedArticles().Where(p => !p.IsEmpty()).Select(p => p.Id.Value).Distinct());
        }
    }
}
