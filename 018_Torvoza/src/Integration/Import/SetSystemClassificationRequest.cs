/*
 * Command request with a ClassificationEntry, a string modelled system id and an optional integer
 * planned system id.
 */
using Infrastructure.Integration.Commands;
using Infrastructure.Syntax;
using Domain;


namespace Integration.Import {
    public class SetSystemClassificationRequest : CommandRequest {
        public string ModelledSystemId { get; set; }
        public Maybe<int> PlannedSystemId { get; set; }
        public ClassificationEntry Classification { get; set; }
    }
}
