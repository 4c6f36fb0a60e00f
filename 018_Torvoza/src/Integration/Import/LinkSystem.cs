/*
 * Command pairing an integer database system id with a string model system id and an IsNew flag.
 */
using Infrastructure.Integration.Commands;


namespace Integration.Import {
    public class LinkSystem : ICommand {
        public int SystemInDbId { get; set; }
        public string SystemInModelId { get; set; }
        public bool IsNew { get; set; }
    }
}
