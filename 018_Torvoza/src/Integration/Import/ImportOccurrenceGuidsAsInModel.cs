/*
 * Command request like ImportOccurrenceGuids, except the occurrence id is a Maybe, so it may be
 * absent.
 */
using System.Collections.Generic;
using Integration.Components.Concepts;
using Infrastructure.Integration.Commands;
using Infrastructure.Syntax;


namespace Integration.Import {
    public class ImportOccurrenceGuidsAsInModel : CommandRequest {
        public Maybe<PlannedOccurrenceId> OccurrenceId { get; set; }
        public IEnumerable<string> InstanceIds { get; set; }
    }
}
