/*
 * Command event carrying the planned system id of a created system.
 */
using Integration.Components.Concepts;
using Infrastructure.Integration.Commands;


namespace Integration.Import {
    public class SystemCreated : ICommandEvent {
        public PlannedSystemId SystemId { get; set; }
    }
}
