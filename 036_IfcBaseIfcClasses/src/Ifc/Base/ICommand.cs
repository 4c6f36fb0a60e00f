/*
 * Queries instance rows by class, attributes, condition and limit, or fetches one instance row or
 * aggregate rows by id.
 */
using System.Data;

namespace Ifc.Base
{
    public interface ICommand
    {
        DataTable SelectInstances(string instanceClass, string attributes, string condition, bool includeSubTypes, int limit = 0);
        DataTable SelectInstances(string instanceClass);
        DataRow GetInstance(long instanceId);
        DataTable GetAggregate(long instanceId);
    }
}
