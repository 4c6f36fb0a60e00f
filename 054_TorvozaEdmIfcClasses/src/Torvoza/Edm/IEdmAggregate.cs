/*
 * An instance that is also a list, loaded from a whole table.
 */
using System.Collections.Generic;
using System.Data;

namespace Torvoza.Edm
{
    public interface IEdmAggregate : IEdmInstance, System.Collections.IList
    {
        void Load(DataTable table);
    }
}
