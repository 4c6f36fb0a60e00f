/*
 * Immutable carrier for one cell's key and value; the validators read only Value.
 */
namespace Torvoza.Galtenix.Services.Domain
{
    public class AttributeData
    {
        public AttributeData(string cellId, string key, object value)
        {
            CellId = cellId;
            Key = key;
            Value = value;
        }

        public string CellId { get; }
        public string Key { get; }
        public object Value { get; }
    }
}
