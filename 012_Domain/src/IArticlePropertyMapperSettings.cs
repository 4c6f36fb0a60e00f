/*
 * Settings the article mapping reads from: the project, pick lists for classifications, statuses,
 * writable responsibilities, budget, Nkkn, tender and article groups, composite attributes, and
 * two window caches for specification layouts. Two methods compute choices from the articles
 * currently selected.
 */
using System.Collections.Generic;
using Domain.CompositeAttributes;
using Domain.DynGui;

namespace Domain
{
    /// <summary>
    /// The values the article mapping offers as choices and the form layouts it turns into columns.
    /// </summary>
    public interface IArticlePropertyMapperSettings
    {
        IProject Project { get; }
        ClassificationType NumberGivingClassification { get; }
        IEnumerable<ClassificationType> ClassificationTypes { get; }
        IClassificationDepthHelper ClassificationDepthHelper { get; }
        IEnumerable<ClassificationType> StatusTypes { get; }
        IEnumerable<Responsibility> WritableResponsibilitiesForCurrentUser { get; }
        IEnumerable<BudgetGroup> BudgetGroups { get; }
        bool ShowNkknProperties { get; }
        IEnumerable<NkknGroup> NkknGroups { get; }
        WindowCache ArticleSpecificationCache { get; }
        WindowCache OccurrenceSpecificationCache { get; }
        IEnumerable<ArticleGroupName> ArticleGroupNames { get; }
        IEnumerable<SubArticleCategory> SubArticleCategories { get; }
        IEnumerable<TenderGroup> TenderGroups { get; }
        IEnumerable<CompositeAttribute> CompositeAttributes { get; }
        /// <summary>
        /// Computed from the articles passed rather than held as a fixed list, so the choices can
        /// differ for each selection.
        /// </summary>
        IEnumerable<ArticleDefaultProduct> GetDefaultProductOptions(IEnumerable<Article> articles);
        /// <summary>
        /// Entries offered for one classification type, given the selected articles.
        /// </summary>
        IEnumerable<ClassificationEntry> GetAvailableClassificationEntries(IEnumerable<Article> selectedArticles, ClassificationType classificationType);
    }
}
