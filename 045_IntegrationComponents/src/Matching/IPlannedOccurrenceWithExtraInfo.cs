/*
 * Planned occurrence that also exposes its article together with that article's link.
 */
using Integration.Components.Concepts;

namespace Integration.Components.Matching
{
    public interface IPlannedOccurrenceWithExtraInfo : IPlannedOccurrence
    {
        ILinkedPlannedArticle Article { get; }
    }
}
