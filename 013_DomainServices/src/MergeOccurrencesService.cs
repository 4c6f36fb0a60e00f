/*
 * Merges the occurrences of one room into another. The comparison service first classifies each
 * occurrence pair with a status. The results are then sent as a PostgreSQL composite-array literal
 * to the database function merge_equipment. OccurrenceComparisonResult formats itself as one
 * element of that array literal.
 */
using Infrastructure.Data;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM;

namespace Domain.Services
{
    internal class MergeOccurrencesService : IMergeOccurrencesService
    {
        private readonly ISqlExecuter sqlExecuter;
        private readonly ICompareOccurrencesService compareOccurrencesService;

        public MergeOccurrencesService(ISqlExecuter sqlExecuter, ICompareOccurrencesService compareOccurrencesService)
        {
            this.sqlExecuter = sqlExecuter;
            this.compareOccurrencesService = compareOccurrencesService;
        }

        public bool MergeOccurrences(Room source, Room target)
        {
            return MergeOccurrences(source.Id, target.Id);
        }

        public bool MergeOccurrences(int sourceRoomId, int targetRoomId)
        {
            // The comparison has to run first, because the merge call only applies the statuses it
            // returns.
            var results = compareOccurrencesService.CompareRoomOccurrences(sourceRoomId, targetRoomId);
            return MergeOccurrences(results, targetRoomId);
        }

        /// <summary>
        /// Merges the compared occurrences into the target room.
        /// </summary>
        public bool MergeOccurrences(IEnumerable<OccurrenceComparisonResult> occurrenceComparisonResults, int targetRoomId)
        {
            var args = new ParamDictionary();
            args.Add("target_room_id", targetRoomId);
            // string.Join uses each result's ToString, so two results become "(1,4,…)","(2,,…)"
            // with their quotes, ready to be wrapped in braces.
            var results = string.Join(",", occurrenceComparisonResults); 

            // The braces turn the joined elements into an array literal, which is cast to
            // occurrence_comparison_result[]. The target room id goes in as a bound parameter, and
            // the method returns true once the call completes.
            sqlExecuter.ExecuteNonQuery($"select merge_equipment(:target_room_id, '{"{" + results + "}"}'::occurrence_comparison_result[])", args); 
            return true;
        }
    }

    /// <summary>
    /// One compared pair, where either id may be missing and Status records how the two were
    /// matched.
    /// </summary>
    public class OccurrenceComparisonResult
    {
        public OccurrenceComparisonResult( int ? sourceOccurrenceId, int? targetOccurrenceId, OccurrenceComparisonStatus status)
        {
            this.SourceOccurrenceId = sourceOccurrenceId;
            this.TargetOccurrenceId = targetOccurrenceId;
            this.Status = status;
        }

        public int? SourceOccurrenceId { get; }
        public int? TargetOccurrenceId { get; }
        public OccurrenceComparisonStatus Status { get; }

        public override string ToString()
        {
            // A null id interpolates as an empty string, which the composite literal reads as
            // NULL. For example, source 3, no target and a status give "(3,,StatusName)", quoted
            // as one array element.
            return $"\"({SourceOccurrenceId},{TargetOccurrenceId},{Status})\"";
        }
    }
}
