/*
 * Command request with a string model system id and an optional integer database system id.
 */
using Infrastructure.Integration.Commands;
using Infrastructure.Syntax;


namespace Integration.Import {
    public class LinkSystemAsInModel : CommandRequest {
        public Maybe<int> SystemInDbId { get; set; }
        public string SystemInModelId { get; set; }
    }
}
