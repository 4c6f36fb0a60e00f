/*
 * Supplies the attribute configurations for articles, rooms, systems and occurrences; the article
 * configuration comes wrapped together with its type-based flag.
 */
using Integration.Concepts.ExternalDataSources.Articles;

namespace Integration.Concepts.ExternalDataSources
{
    public interface IIfcConfigurationProvider
    {
        IHaveArticleConfiguration GetArticleConfiguration();

        IAttributeConfiguration GetRoomConfiguration();

        IAttributeConfiguration GetSystemConfiguration();

        IAttributeConfiguration GetOccurrenceConfiguration();
    }
}
