/*
 * Composite command request that carries one system unique id string.
 */
using Infrastructure.Integration.Commands;

namespace Integration.Import {
    public class ImportSystemCommand : CommandRequestComposite {
        public string SystemUniqueId { get; set; }
    }
}
