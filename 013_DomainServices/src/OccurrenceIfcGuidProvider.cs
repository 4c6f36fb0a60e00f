/*
 * Reads the IFC GUID strings stored for one occurrence with a parameterised query bound to its Id.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Data;

namespace Domain.Services
{
    public class OccurrenceIfcGuidProvider : IOccurrenceIfcGuidProvider
    {
        private readonly ISqlExecuter executer;

        public OccurrenceIfcGuidProvider(ISqlExecuter executer)
        {
            this.executer = executer;
        }

        public IEnumerable<string> GetIfcGuids(Occurrence occurrence)
        {
            // ToList runs the query at once, so callers get a filled list rather than a deferred
            // query. The occurrence_id column only fills the tuple and is then dropped.
            return executer.Query("SELECT occurrence_id, ifc_guid FROM occurrence_guid WHERE occurrence_id = :occurrence_id")
                .Arg("occurrence_id", occurrence.Id)
                .Read<(int OccurrenceId, string IfcGuids)>()
                .Select(r => r.IfcGuids)
                .ToList();
        }
    }
}
