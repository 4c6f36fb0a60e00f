/*
 * Handles a CreateSystem command by creating a new empty system through the system service. It
 * then refetches that system through the planned-systems manager to get its identifier. On success
 * the result carries one SystemCreated event with that identifier; otherwise a failed result with
 * a localized message and a CommandPipelineException is returned.
 */
using System.Linq;
using Integration.Components.Concepts;
using Infrastructure.Integration;
using Infrastructure.Integration.Commands;
using Infrastructure.Syntax;
using Infrastructure.Extensions;
using Domain.Services;

namespace Integration.Import.Executors
{
    public class CreateSystemExecutor : CommandExecutor<CreateSystem>
    {
        private readonly ISystemService service;
        private readonly IPlannedSystemsManager manager;

        public CreateSystemExecutor(
            ISystemService service,
            IPlannedSystemsManager manager)
        {
            this.service = service;
            this.manager = manager;
        }

        public override ICommandExecutionResult ExecuteConcrete(CreateSystem cmd)
        {
            Domain.System newSystem = service.CreateNewEmpty();
            // Yield wraps the single system in a sequence so the batch refetch can be used, and
            // FirstOrDefault yields null if nothing comes back.
            var system = this.manager.RefetchItems(newSystem.Yield()).Select(x => x.Value).FirstOrDefault();

            if (system == null || system.IsEmpty())
            {
                // The whole command is passed as the only format argument of the localized
                // template.
                var errorDescription = string.Format(Languages.Language.GetLang("LANG_UNABLE_TO_RELOAD_THE_SYSTEM"), cmd);

                return new CommandExecutorResult()
                {
                    IsSuccessful = false,
                    Exception = new CommandPipelineException(errorDescription),
                    ErrorDescription = errorDescription
                };
            }

            return new CommandExecutorResult()
            {
                IsSuccessful = true,
                Events = new[] { new SystemCreated() { SystemId = system } }
            };
        }
    }
}
