/*
 * Exposes the external side of a link: a single element, a list of elements, all external items
 * and the link state.
 */
using System.Collections.Generic;
using Integration.Concepts.Syncing;

namespace Integration.Concepts
{
    public interface ILinkedToExternalItem<out TExternalItem>
    {
        TExternalItem ExternalElement { get; }

        IEnumerable<TExternalItem> ExternalElements { get; }

        IEnumerable<TExternalItem> AllExternalItems { get; }

        LinkedItemStates State { get; }
    }
}
