/*
 * Supplies the article configuration, typed as the Concepts-level interface, on request.
 */
namespace Integration.IFC.Articles.Configuration
{
    public interface IIfcArticleConfigurationProvider
    {
        Integration.Concepts.ExternalDataSources.Articles.IHaveArticleConfiguration GetArticleConfiguration();
    }
}
