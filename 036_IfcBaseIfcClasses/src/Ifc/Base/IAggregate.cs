/*
 * An instance that is also a list, filled from a table.
 */
using System.Collections;
using System.Data;

namespace Ifc.Base
{
    public interface IAggregate: IInstance, IList
    {
        void Load(DataTable table);
    }
}
