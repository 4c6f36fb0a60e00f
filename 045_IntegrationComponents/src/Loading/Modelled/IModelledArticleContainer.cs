/*
 * Shape of a loaded modelled article: label, unique id, external id, key and description.
 */
using Integration.Components.Concepts;

namespace Integration.Components.Loading.Modelled
{
	public interface IModelledArticleContainer
	{
		string Label { get; }
		string UniqueId { get; }
		ModelledArticleExtId ExtID { get; }
		ModelledArticleKey Key { get; }
		string Description { get; }
	}
}
