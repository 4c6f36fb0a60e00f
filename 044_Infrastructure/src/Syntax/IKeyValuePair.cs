/*
 * Read-only key and value pair, covariant in both type parameters.
 */
namespace Infrastructure.Syntax
{
    public interface IKeyValuePair<out TKey, out TValue>
    {
        TKey Key { get; }

        TValue Value { get; }
    }
}
