/*
 * Receives each elementary discrepant-values result reported during syncing.
 */
using Integration.Concepts.Syncing.Results;

namespace Integration.Concepts.Syncing
{
    public interface ISyncDataResultCollector
    {
        void ReportElementaryResult(DiscrepantValuesResult contextInfo);
    }
}
