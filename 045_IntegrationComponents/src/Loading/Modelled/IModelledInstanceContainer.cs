/*
 * Shape of a loaded modelled instance, carrying its own ids and the external ids of its article
 * and system.
 */
using Integration.Components.Concepts;

namespace Integration.Components.Loading.Modelled
{
	public interface IModelledInstanceContainer : IObjectContainer
	{
		string Label { get; }
		ModelledInstanceExtId ExtId { get; }
		ModelledInstanceKey Key { get; }
		string Description { get; }
		ModelledArticleExtId ArticleExtId { get; }
		ModelledSystemExtId SystemExtId { get; }
	}
}
