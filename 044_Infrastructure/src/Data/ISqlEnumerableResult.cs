using System.Collections.Generic;
using System.Data;

namespace Infrastructure.Data
{
    /// <summary>
    /// The result of a query run through ISqlExecuter: read row by row with EOF and Skip, or
    /// enumerate its rows, then dispose.
    /// </summary>
    public interface ISqlEnumerableResult : ISqlQueryResult, IEnumerable<DataRow>
    {
    }
}
