/*
 * Command event carrying a plain integer system id.
 */
using Infrastructure.Integration.Commands;


namespace Integration.Import {
    public class SystemSynchronized : ICommandEvent {
        public int SystemId { get; set; }
    }
}
