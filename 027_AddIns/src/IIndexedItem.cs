/*
 * Shared identity of articles: an integer id, a name and a number.
 */
namespace AddIns
{
    public interface IIndexedItem
    {
        int Id { get; }
        string Name { get; }
        string Number { get; }
    }
}
