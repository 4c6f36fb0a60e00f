/*
 * Planned article that also exposes the modelled article it is linked to.
 */
namespace Integration.Components.Matching
{
	public interface ILinkedPlannedArticle : IPlannedArticle
	{
		IModelledArticle LinkedTo { get; }
	}
}
