/*
 * Groups the occurrences of one article with the room that contains them.
 */
using System.Collections.Generic;
using System.Linq;
using Integration.Concepts.ExternalDataSources;
using Integration.Concepts.ExternalDataSources.Articles;
using Integration.Concepts.ExternalDataSources.Occurrences;
using Integration.Concepts.ExternalDataSources.Rooms;

namespace Integration.IFC.Model
{
    public class IfcInstanceGroupedForType : IInstanceGroupedForType
    {
        public IEnumerable<IExternalOccurrence> Instances { get; set; }

        public IExternalRoom ContainedIn { get; set; }

        /// <summary>
        /// Counts by enumerating Instances on every read, so a lazy sequence is re-run each time;
        /// null Instances gives 0.
        /// </summary>
        public int Count => Instances?.Count() ?? 0;

        public IExternalArticle Article { get; set; }
    }
}
