/*
 * Contract for turning articles into occurrences of a project, optionally assigned to one system.
 */
namespace Domain.Services.Components
{
    using global::System.Collections.Generic;

    public interface IComponentFactory
    {
        Occurrence CreateComponentFromArticle(Article article, IProject project, System system = null);

        IEnumerable<Occurrence> CreateComponentsFromArticles(IEnumerable<Article> articles, IProject project, System system = null);
    }
}
