using System.Collections.Generic;

namespace Domain
{
    /// <summary>
    /// Responsibility appcodes grouped by the kind of access the user has.
    /// </summary>
    public interface IUserResponsibilities
    {
        /// <summary>
        /// This is the list of appcodes of responsibilities with read/limited permission
        /// </summary>
        IEnumerable<string> LimitedResponsibilities { get; }

        /// <summary>
        /// Write access is kept per kind of item: occurrences, articles and products.
        /// </summary>
        IEnumerable<string> WritableResponsibilitiesForOccurrences { get; }
        IEnumerable<string> WritableResponsibilitiesForArticles { get; }
        IEnumerable<string> WritableResponsibilitiesForProducts { get; }
    }
}
