using Infrastructure.Integration.Commands;
using Integration.Components.Concepts;
using Integration.Import.InitialState;

namespace Integration.Import
{
	/// <summary>
    /// Encapsulates logic to determine whether a given imported component 
    /// was "swapped" to/from another article 
    /// in comparison to what's (actually) already known to the galtenix system.
    /// 
    /// Use to generate specific "swap" commands during import
    /// instead of invoked general purpose "change" commands.
	/// </summary>
	public interface ISwapArticleScenarioDetectionService
	{
		/// <summary>
		/// Whether the component is being swapped to a different article.
		/// </summary>
		bool IsSwapToScenario(ComponentToImport component);

		/// <summary>
		/// Whether the component is being swapped from a previously linked article.
		/// </summary>
		bool IsSwapFromScenario(ComponentToImport component);

        /// <summary>
        /// Returns id of an article that is "swapped from" in terms
        /// of SwapFromScenario/SwapToScenario.
        /// 
        /// Represents an article that is no more in effect for a given occurrence.
        /// 
        /// There's no equivalent method SwapToArticleId for a simple technical reason:
        /// source of a "swap to" relation in our data model is comparatively "more volatile" 
        /// (e.g. consider people saving over same configuration manipulating the same occurrence)
        /// and, thus, is not stored or cached by the domain use case itself, 
        /// but re-fetched every time from planned model. 
        /// Source of  "swap from" relation on the other hand is more permanent and is stored 
        /// during pervious integration operations.
        /// </summary>
        PlannedArticleId GetPlannedArticleIdViaPreviouslyLinkedInstances(PlannedOccurrenceId plannedOccurrenceId);
	}
}
