/*
 * Modelled instance that also exposes its article together with that article's link.
 */
namespace Integration.Components.Matching
{
    public interface IModelledInstanceWithExtraInfo : IModelledInstance
    {
        ILinkedModelledArticle Article { get; }
    }
}
