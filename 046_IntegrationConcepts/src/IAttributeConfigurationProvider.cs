/*
 * Gives the attribute configurations for articles, rooms and occurrences, each as a read-only
 * property.
 */
namespace Integration.Concepts
{
    public interface IAttributeConfigurationProvider
    {
        IAttributeConfiguration ArticleConfiguration { get; }

        IAttributeConfiguration RoomConfiguration { get; }

        IAttributeConfiguration OccurrenceConfiguration { get; }
    }
}
