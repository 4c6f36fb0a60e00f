/*
 * Cache contract that stores planned articles under internal ids and resolves those ids back to
 * the object, key or external id.
 */
using System.Collections.Generic;
using Integration.Components.Concepts;

namespace Integration.Components.Loading.Planned
{
	public interface IPlannedArticleCache <TNativeObject> 
		where TNativeObject : IPlannedArticleContainer
	{
		IEnumerable <TNativeObject> Items { get; }
		PlannedArticleId Store (TNativeObject container);
		TNativeObject Retrieve (PlannedArticleId internalID);
		PlannedArticleKey ResolveToKey (PlannedArticleId id);
		PlannedArticleExtId ResolveToExtID (PlannedArticleId id);
	}
	
	/// <summary>
	/// Has the same signature as ResolveToExtID, so that method can be passed as a method group.
	/// </summary>
	public delegate PlannedArticleExtId ResolveToPlannedItemExtId (PlannedArticleId id);
}
