/*
 * Cache contract that stores modelled articles under internal ids and resolves those ids back to
 * the object, key or external id.
 */
using System.Collections.Generic;
using Integration.Components.Concepts;

namespace Integration.Components.Loading.Modelled
{
	public interface IModelledArticlesCache<TNativeObject>
		where TNativeObject : IModelledArticleContainer
	{
		IEnumerable <TNativeObject> Items { get; }
		ModelledArticleId Store (TNativeObject container);
		TNativeObject Retrieve (ModelledArticleId internalID);
		ModelledArticleKey ResolveToKey (ModelledArticleId id);
		ModelledArticleExtId ResolveToExtId(ModelledArticleId id);
	}
	
	/// <summary>
	/// Has the same signature as ResolveToExtId, so that method can be passed as a method group
	/// wherever this delegate is expected.
	/// </summary>
	public delegate ModelledArticleExtId ResolveToModelledItemExtId (ModelledArticleId id);
}
