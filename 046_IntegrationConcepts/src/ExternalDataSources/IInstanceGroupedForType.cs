/*
 * Groups the external occurrences of one external article that are contained in one external room.
 * Count is read-only, while the instances, article and room are settable.
 */
using System.Collections.Generic;
using Integration.Concepts.ExternalDataSources.Articles;
using Integration.Concepts.ExternalDataSources.Occurrences;
using Integration.Concepts.ExternalDataSources.Rooms;

namespace Integration.Concepts.ExternalDataSources
{
    public interface IInstanceGroupedForType
    {
        IEnumerable<IExternalOccurrence> Instances { get; set; }
        IExternalArticle Article { get; set; }
        IExternalRoom ContainedIn { get; set; }
        int Count { get; }
    }
}
