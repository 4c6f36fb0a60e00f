/*
 * Command request holding only the string id of a modelled system.
 */
using Infrastructure.Integration.Commands;


namespace Integration.Import {
    public class CreateSystemForModelledSystem : CommandRequest {
        public string ModelledSystemId { get; set; }
    }
}
