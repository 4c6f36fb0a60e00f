/*
 * Command request pairing a set of component id strings with an article id and a quantity; it only
 * holds data.
 */
using System.Collections.Generic;
using Integration.Components.Concepts;
using Infrastructure.Integration.Commands;


namespace Integration.Import {
    public class CreateOccurrenceForComponent : CommandRequest {
        public IEnumerable<string> ComponentIds { get; set; }
        public int ArticleId { get; set; }
        public int Quantity { get; set; }
    }
}
