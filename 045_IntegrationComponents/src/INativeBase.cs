/*
 * Native external item that also exposes a string unique id.
 */
using Integration.Concepts.Model;

namespace Integration.Components
{
    public interface INativeBase : IReadOnlyExternalItem
    {
        string UniqueId { get; }
    }
}
