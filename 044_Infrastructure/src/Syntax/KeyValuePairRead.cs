/*
 * Immutable key and value pair for IKeyValuePair; both are set once in the constructor.
 */
namespace Infrastructure.Syntax
{
    public class KeyValuePairRead<TKey, TValue> : IKeyValuePair<TKey, TValue>
    {
        public KeyValuePairRead(TKey key, TValue value)
        {
            Key = key;
            Value = value;
        }

        public TKey Key { get; }
        public TValue Value { get; }
    }
}
