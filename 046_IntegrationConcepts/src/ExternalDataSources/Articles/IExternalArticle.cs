using Integration.Concepts.Model;

namespace Integration.Concepts.ExternalDataSources.Articles
{
    /// <summary>
    /// An equipment type (article) as the outside model holds it.
    /// </summary>
    public interface IExternalArticle : IExternalItem
    {
    }
}
