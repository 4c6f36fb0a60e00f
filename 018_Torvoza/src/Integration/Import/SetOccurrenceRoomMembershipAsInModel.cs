using System.Collections.Generic;
using System.Linq;
using Integration.Components.Concepts;
using Infrastructure.Integration.Commands;
using Infrastructure.Syntax;

namespace Integration.Import {
    /// <summary>
    /// Request to place modelled components in a room; the occurrence id may not be known yet.
    /// </summary>
    public class SetOccurrenceRoomMembershipAsInModel : CommandRequest {
        public IEnumerable<string> ModelledComponentIds { get; set; }
        public Maybe<PlannedOccurrenceId> OccurrenceId { get; set; }
        public PlannedRoomId RoomId { get; set; }

        /// <summary>
        /// Joins ids with ", "; for example, a, b and c give "a, b, c". An empty list gives an
        /// empty string, and a null list throws.
        /// </summary>
        public override string ToString() {
            return
                $"{nameof(SetOccurrenceRoomMembershipAsInModel)} [ModelledComponentIds: {string.Join(", ", ModelledComponentIds)}, OccurrenceId: {OccurrenceId}, RoomId: {RoomId}]";
        }
    }
}
