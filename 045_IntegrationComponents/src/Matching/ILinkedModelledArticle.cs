/*
 * Modelled article that also exposes the planned article it is linked to.
 */
namespace Integration.Components.Matching
{
	public interface ILinkedModelledArticle : IModelledArticle
	{
		IPlannedArticle LinkedTo { get; }
	}
}
