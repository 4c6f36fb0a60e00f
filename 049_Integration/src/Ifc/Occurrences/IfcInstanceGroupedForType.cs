/*
 * Holds a group of external occurrences together with the room that contains them and their
 * article.
 */
using System.Collections.Generic;
using System.Linq;
using Integration.Concepts.ExternalDataSources;
using Integration.Concepts.ExternalDataSources.Articles;
using Integration.Concepts.ExternalDataSources.Occurrences;
using Integration.Concepts.ExternalDataSources.Rooms;

namespace Integration.Ifc.Occurrences
{
	public class IfcInstanceGroupedForType : IInstanceGroupedForType
	{
		public IEnumerable<IExternalOccurrence> Instances { get; set; }
		public IExternalRoom ContainedIn { get; set; }
		public int Count
		{
			get
			{
				// Enumerates Instances on every read, and gives 0 when Instances is null.
				return Instances?.Count() ?? 0;
			}
		}
		public IExternalArticle Article { get; set; }
	}
}
