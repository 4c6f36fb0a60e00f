/*
 * Handles a CreateSystem command. It creates a new empty system through the system service, then
 * refetches it through the planned-systems manager to get its PlannedSystemId. Success is reported
 * with a single SystemCreated event holding that id. A null or empty refetch gives a failed result
 * whose exception and description share one localized message.
 */
using System;
using System.Linq;
using Domain;
using Infrastructure.Integration;
using Infrastructure.Integration.Commands;
using Infrastructure.Syntax;
using Integration.Components;
using Integration.Components.Concepts;

namespace Integration.Import.Executors
{
    public class CreateSystemExecutor : CommandExecutor<CreateSystem>
    {
        private readonly ISystemService service;
        private readonly IPlannedSystemsManager manager;

        public CreateSystemExecutor(ISystemService service, IPlannedSystemsManager manager)
        {
            this.service = service;
            this.manager = manager;
        }

        public override ICommandExecutionResult ExecuteConcrete(CreateSystem cmd)
        {
            var sys = service.CreateNewEmpty();

            // Yield wraps the new system as a one-item sequence for RefetchItems, and
            // FirstOrDefault gives null when nothing comes back.
            PlannedSystemId refetchedSystem = manager.RefetchItems(sys.Yield())
                                          .Select(x => x.Value)
                                          .FirstOrDefault();

            if (refetchedSystem == null || refetchedSystem.IsEmpty())
            {
                // The whole command object is the only format argument, so the message shows the
                // command's string form rather than any single field.
                string errorDescription = string.Format(Torvoza.Galtenix.Language.Language.GetLang("LANG_UNABLE_TO_RELOAD_THE_SYSTEM"), 
                    cmd);
                return new CommandExecutorResult
                       {
                           IsSuccessful = false,
                           Exception = new CommandPipelineException(errorDescription),
                           ErrorDescription = errorDescription
                       };
            }

            return new CommandExecutorResult
                   {
                       IsSuccessful = true,
                       Events = new[]
                                {
                                    new SystemCreated
                                    {
                                        SystemId = refetchedSystem
                                    }
                                }
                   };
        }
    }
}
