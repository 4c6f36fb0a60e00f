using System.Collections.Generic;
using Infrastructure.ORM;

namespace Domain.Services.Systems
{
	/// <summary>
	/// Suggests system components from Usage or from a search, and can create unsaved placeholder
	/// components titled by the query.
	/// </summary>
	public interface ISystemComponentSuggestionsService
	{
			/// <summary>
			/// If searchQuery is empty, get Usage as suggestion, otherwise search for occurrences matching searchQuery
			/// </summary>
			IEnumerable<Occurrence> GetSuggestionFromUsage (
					string searchQuery,
					IEnumerable<Occurrence> forOccurrences,
					DbFilter applyFilter,
					IEnumerable<IAttributeDefinition> ensureLoadedAttributes );

			/// <summary>
			/// Same as GetSuggestionFromUsage but occurrences is not filtered on Usage
			/// </summary>
			IEnumerable<Occurrence> GetSearchSystemComponentsResult (
					string searchQuery,
					DbFilter applyFilter,
					IEnumerable<IAttributeDefinition> ensureLoadedAttributes );

			/// <summary>
			/// Create temporary SystemCmponents with searchQuery as titel
			/// </summary>
			IEnumerable<Occurrence> GetSuggestedNewSystemComponents (
					string searchQuery );
	}
}
