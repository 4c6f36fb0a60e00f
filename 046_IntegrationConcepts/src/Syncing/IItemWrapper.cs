/*
 * Read-only external item wrapping another one, reachable through the covariant Content property.
 */
using Integration.Concepts.Model;

namespace Integration.Concepts.Syncing
{
    public interface IItemWrapper<out TExternalItem> : IReadOnlyExternalItem where TExternalItem : IReadOnlyExternalItem
    {
        TExternalItem Content { get; }
    }
}
