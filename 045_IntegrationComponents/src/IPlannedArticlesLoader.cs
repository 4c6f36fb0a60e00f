/*
 * Contract for loading native planned articles, either by planned external ids or by modelled
 * article keys.
 */
using System.Collections.Generic;
using Integration.Components.Concepts;

namespace Integration.Components
{
	public interface IPlannedArticlesLoader <out TNativeObject>
	{
		IEnumerable<TNativeObject> LoadBy(IEnumerable<PlannedArticleExtId> articleIDs);
		/// <summary>
		/// This overload finds planned articles through keys taken from the modelled side.
		/// </summary>
		IEnumerable<TNativeObject> LoadBy(IEnumerable<ModelledArticleKey> externalKeys);
	}
}
