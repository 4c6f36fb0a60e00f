/*
 * Settings the occurrence mapping reads from: owners, priorities, sub-article categories,
 * classification and status types, composite attributes and writable responsibilities, plus the
 * instance window cache. Four methods compute choices from the occurrences currently selected.
 */
using System.Collections.Generic;
using Domain.CompositeAttributes;
using Domain.DynGui;

namespace Domain
{
    /// <summary>
    /// The values the occurrence mapping offers as choices and the instance form layout.
    /// </summary>
    public interface IOccurrencePropertyMapperSettings
    {
        IEnumerable<OccurrenceOwner> OccurrenceOwners { get; }
        IEnumerable<OccurrencePriority> OccurrencePriorities { get; }
        WindowCache ArticleInstanceWindowCache { get; }
        IEnumerable<SubArticleCategory> SubArticleCategories { get; }
        IEnumerable<ClassificationType> ClassificationTypes { get; }
        IClassificationDepthHelper ClassificationDepthHelper { get; }
        IEnumerable<ClassificationType> StatusTypes { get; }
        IEnumerable<CompositeAttribute> CompositeAttributes { get; }
        IEnumerable<Responsibility> WritableResponsibilitiesForCurrentUser { get; }
        /// <summary>
        /// Articles the given occurrences may be swapped to, limited to the sub-article category
        /// passed.
        /// </summary>
        IEnumerable<Article> GetSwappableArticleForOccurrences(IEnumerable<Occurrence> occurrences, SubArticleCategory subArticleCategory);
        /// <summary>
        /// Primary system choices computed from the selected occurrences.
        /// </summary>
        IEnumerable<PrimarySystem> GetPrimarySystemOptionsForOccurrences(IEnumerable<Occurrence> occurrences);
        IEnumerable<ClassificationEntry> GetAvailableClassificationEntries(IEnumerable<Occurrence> selectedOccurrences, ClassificationType classificationType);
        /// <summary>
        /// Products offered for the selected occurrences.
        /// </summary>
        IEnumerable<Product> GetProductsForOccurrences(IEnumerable<Occurrence> occurrences);
    }
}
