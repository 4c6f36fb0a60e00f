/*
 * Composite command request that carries a list of instance unique id strings.
 */
using Infrastructure.Integration.Commands;
using System.Collections.Generic;


namespace Integration.Import {
    public class ImportComponentCommand : CommandRequestComposite {
        public IEnumerable<string> InstanceUniqueIds { get; set; }
    }
}
