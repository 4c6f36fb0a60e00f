/*
 * Pairs an article attribute configuration with a flag that says whether it is type based.
 */
namespace Integration.Concepts.ExternalDataSources.Articles
{
    public interface IHaveArticleConfiguration
    {
        bool IsTypeBased { get; }

        IAttributeConfiguration Configuration { get; }
    }
}
