/*
 * Repository contract for planned articles that reads them by internal or external id, finds them
 * through occurrence ids or modelled article ids, and resolves an internal id to a key or an
 * external id.
 */
using System.Collections.Generic;
using Infrastructure.Syntax;
using Integration.Components.Concepts;

namespace Integration.Components
{
	public interface IPlannedArticlesRepository
	{
		/// <summary>
		/// Lookup by internal id returns a read model directly.
		/// </summary>
		PlannedArticleRead GetByID(PlannedArticleId internalID);
		/// <summary>
		/// Lookup by external id returns a Result, so the caller receives a not-found or failed
		/// lookup as a value.
		/// </summary>
		Result<PlannedArticleInfo> GetByExtId(PlannedArticleExtId extId);
		
		IEnumerable<IRelatedItem<PlannedArticleInfo, PlannedOccurrenceId>> GetRelatedTo(IEnumerable<PlannedOccurrenceId> occurrenceIds);
		IEnumerable<IRelatedItem<PlannedArticleInfo, ModelledArticleId>> GetLinkedTo(IEnumerable<ModelledArticleId> modelledIds);
		PlannedArticleKey ResolveToKey(PlannedArticleId id);
		PlannedArticleExtId ResolveToExtId(PlannedArticleId id);
	}
	
	/// <summary>
	/// Adds a GetByID that returns the native type. It has the same parameters as the base GetByID
	/// and a different return type, so an implementing class must implement at least one of them
	/// explicitly.
	/// </summary>
	public interface IPlannedArticlesRepository <out TNative>
		: IPlannedArticlesRepository
	{
		TNative GetByID(PlannedArticleId internalID);
	}
}
