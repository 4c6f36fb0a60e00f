/*
 * Contract for loading native planned occurrence containers by system, by article, by modelled
 * instance keys or by external ids.
 */
using System.Collections.Generic;
using Integration.Components.Concepts;
using Integration.Components.Loading.Planned;

namespace Integration.Components
{
	/// <summary>
	/// It also takes on the filtered loading members of ICanLoadOccurrencesByFilter, and every
	/// result must be an IPlannedOccurrenceContainer.
	/// </summary>
	public interface IPlannedOccurrencesLoader <out TNativeObject> 
		: ICanLoadOccurrencesByFilter
		where TNativeObject : IPlannedOccurrenceContainer
	{
		IEnumerable<TNativeObject> GetFromSystem(PlannedSystemExtId systemId);
		IEnumerable<TNativeObject> GetFromItem(PlannedArticleExtId itemId);
		/// <summary>
		/// Finds planned occurrences through keys taken from modelled instances.
		/// </summary>
		IEnumerable<TNativeObject> LoadByKeys(IEnumerable<ModelledInstanceKey> keys);
		IEnumerable<TNativeObject> FetchByExtIds(IEnumerable<PlannedOccurrenceExtId> extIDs);
	}
}
