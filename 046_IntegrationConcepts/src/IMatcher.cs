using System.Collections.Generic;
using Integration.Concepts.Model;

namespace Integration.Concepts
{
    /// <summary>
    /// Pairs Galtenix items with external elements. oneToMany is off by default.
    /// </summary>
    public interface IMatcher<TExternalElement, TDbItem> where TExternalElement : IExternalItem
    {
        SyncMatchResult<TExternalElement, TDbItem> Match(IEnumerable<TDbItem> galtenixItems, IEnumerable<TExternalElement> externalElements, bool oneToMany = false);
    }
}
