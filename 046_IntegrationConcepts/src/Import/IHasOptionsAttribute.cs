/*
 * An attribute that offers value options per item and says whether that set is fixed.
 */
using System.Collections.Generic;

namespace Integration.Concepts.Import
{
    public interface IHasOptionsAttribute
    {
        bool IsFixedSetOfOptions { get; }

        IEnumerable<object> GetOptions(object forItem);
    }
}
