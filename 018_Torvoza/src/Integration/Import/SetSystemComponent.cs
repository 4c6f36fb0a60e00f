/*
 * Command holding two integers: a system id and a system component occurrence id.
 */
using Infrastructure.Integration.Commands;


namespace Integration.Import {
    public class SetSystemComponent : ICommand {
        public int SystemId { get; set; }
        public int SystemComponentOccurrenceId { get; set; }
    }
}
