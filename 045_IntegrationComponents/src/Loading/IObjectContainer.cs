/*
 * Base contract for loaded containers: a string unique id.
 */
using Integration.Components.Concepts;

namespace Integration.Components.Loading
{
    public interface IObjectContainer
    {
        string UniqueId { get; }
    }
}
