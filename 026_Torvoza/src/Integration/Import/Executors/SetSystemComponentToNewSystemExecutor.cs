/*
 * Assigns a system component occurrence to a system through the system service, and reports
 * success whenever the call returns.
 */
using Domain.Services.Systems;
using Infrastructure.Integration.Commands;

namespace Integration.Import.Executors
{
    public class SetSystemComponentToNewSystemExecutor : CommandExecutor < SetSystemComponent > {
        private readonly ISystemService service;

        public SetSystemComponentToNewSystemExecutor(ISystemService service) {
            this.service = service;
        }

        public override ICommandExecutionResult ExecuteConcrete(SetSystemComponent cmd) {
            // Any return value is ignored; only an exception thrown by the service prevents the
            // success result.
            service.SetSystemComponentToSystem(cmd.SystemComponentOccurrenceId, cmd.SystemId);

            return new CommandExecutorResult {
                IsSuccessful = true
            };
        }
    }
}
