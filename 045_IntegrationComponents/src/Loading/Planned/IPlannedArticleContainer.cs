/*
 * Shape of a loaded planned article: external id, key and description.
 */
using Integration.Components.Concepts;

namespace Integration.Components.Loading.Planned
{
	public interface IPlannedArticleContainer
	{
		PlannedArticleExtId ExtID { get; }
		PlannedArticleKey Key { get; }
		string Description { get; }
	}
}
