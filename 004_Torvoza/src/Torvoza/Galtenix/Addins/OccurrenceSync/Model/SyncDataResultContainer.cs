/*
 * Records, in reporting order, each discrepant-value result reported during a sync.
 * ReportedResults exposes the backing list itself rather than a snapshot.
 */
using System.Collections.Generic;
using Integration.Concepts.Syncing;
using Integration.Concepts.Syncing.Results;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
    public class SyncDataResultContainer : ISyncDataResultCollector
    {
        public IEnumerable<DiscrepantValuesResult> ReportedResults => reportedResults;

        public void ReportElementaryResult(DiscrepantValuesResult contextInfo)
        {
            reportedResults.Add(contextInfo);
        }

        private readonly IList<DiscrepantValuesResult> reportedResults = new List<DiscrepantValuesResult>();
    }
}
