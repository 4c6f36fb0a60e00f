/*
 * Adds a key value, matched against model symbols, and a parent-or-child check.
 */
namespace AddIns
{
    public interface IAmPlannedArticle : IAmArticle
    {
        string KeyValue { get; }

        bool IsParentOrChildOf(IAmPlannedArticle other);
    }
}
