/*
 * Covariant pair of an item and the id or key it was found through.
 */
namespace Integration.Components
{
    public interface IRelatedItem <out TItem, out TTo>
    {
        TTo RelatedTo { get; }
        TItem Item { get; }
    }
}
