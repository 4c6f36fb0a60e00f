/*
 * Lets callers name the item type as a generic argument instead of passing a Type to the factory.
 */
namespace Infrastructure.SearchColumns
{
    public static class SearchColumnBuilderFactoryExtensions
    {
        public static ISearchAttributeBuilder Get<TItem>(this ISearchColumnBuilderFactory x)
        {
            return x.Get(typeof(TItem));
        }
    }
}
