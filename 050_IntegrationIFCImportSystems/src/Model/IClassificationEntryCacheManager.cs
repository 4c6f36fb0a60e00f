/*
 * Declares lookups over one classification type: an entry by its code, and the articles under a
 * code, with or without indirect matches.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Domain;
using Domain.Services;

namespace Integration.IFCImport.Systems.Model
{
    public interface IClassificationEntryCacheManager
    {
        ClassificationType ClassificationType { get; }
        ClassificationEntry GetClassificationEntryByCode(string code);

        /// <summary>
        /// EditorBrowsableState.Never only hides this member from editor completion; callers can
        /// still use it.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        IEnumerable<Article> GetArticlesForClassification(string code, ClassificationEntryFilters.IncludeIndirectMatches includeIndirectMatches);
    }
}
