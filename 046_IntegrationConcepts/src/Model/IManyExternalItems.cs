/*
 * An external item that also exposes a sequence of Ids.
 */
using System.Collections.Generic;

namespace Integration.Concepts.Model
{
    public interface IManyExternalItems : IExternalItem
    {
        IEnumerable<string> Ids { get; }
    }
}
