/*
 * Command request holding modelled component id strings, a modelled system id, and optional
 * planned occurrence and system ids wrapped in Maybe; either Maybe may be empty.
 */
using System.Collections.Generic;
using Integration.Components.Concepts;
using Infrastructure.Integration.Commands;
using Infrastructure.Syntax;


namespace Integration.Import {
    public class SetComponentMembershipAsInModel : CommandRequest {
        public IEnumerable<string> ModelledComponentIds { get; set; }
        public string ModelledSystemId { get; set; }
        public Maybe<PlannedOccurrenceId> OccurrenceId { get; set; }
        public Maybe<PlannedSystemId> SystemId { get; set; }
    }
}
