/*
 * A labelled group of instances with a quantity, reading a value per attribute definition as a
 * plain object.
 */
namespace Integration.Concepts.Syncing.OccurrenceSyncing
{
    public interface IGroupOfInstancesByParameters
    {
        string Label { get; }
        int Quantity { get; }

        object GetElementValue(IExternalAttributeDefinition fromDefinition);
    }
}
