/*
 * An external item that also carries a name and a number.
 */
namespace Integration.Concepts.Model
{
    public interface ISpatialExternalItem : IExternalItem, IReadOnlyExternalItem
    {
        string Name { get; }
        string Number { get; }
    }
}
