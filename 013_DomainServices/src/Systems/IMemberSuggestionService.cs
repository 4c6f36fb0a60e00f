using System.Collections.Generic;
using Infrastructure.ORM;

namespace Domain.Services.Systems
{
	/// <summary>
	/// Finds member candidates for a system component. An empty query returns suggestions from
	/// Usage, and the listed attributes are loaded on the results.
	/// </summary>
	public interface IMemberSuggestionService
	{
		/// <summary>
		/// If searchQuery is empty, get Usage as suggestion, otherwise search for occurrences matching searchQuery
		/// </summary>
		IEnumerable<Occurrence> GetMemberSuggestionFromUsageForSystemComponent (
				string searchQuery,
				Occurrence forSystemComponent,
				DbFilter applyFilter,
				IEnumerable<IAttributeDefinition> ensureLoadedAttributes );

		/// <summary>
		/// Same as GetMemberSuggestionFromUsageForSystemComponent but occurrences is not filtered on Usage
		/// </summary>
		IEnumerable<Occurrence> GetSearchResult (
				string searchQuery,
				DbFilter applyFilter,
				IEnumerable<IAttributeDefinition> ensureLoadedAttributes );
	}
}
