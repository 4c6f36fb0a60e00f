/*
 * Sets a system's classification through the system service. A service result without a value is
 * mapped to a failed result.
 */
using System;
using Domain.Services.Systems;
using Infrastructure.Integration.Commands;

namespace Integration.Import.Executors
{
    public class SetSystemClassificationExecutor : CommandExecutor < SetSystemClassification > {
        private readonly ISystemService service;

        public SetSystemClassificationExecutor(ISystemService service) {
            this.service = service;
        }

        public override Infrastructure.Integration.Commands.ICommandExecutionResult ExecuteConcrete(SetSystemClassification cmd) {
            var result = service.SetClassification(cmd.SystemId, cmd.Classification);
            if (!result.HasValue) {
                // The service's Exception value is used as the error text, with no exception
                // object attached.
                return new CommandExecutorResult {
                    IsSuccessful = false,
                    ErrorDescription = result.Exception
                };
            }

            // Success raises no events, so the execution context records nothing it can find
            // later.
            return new CommandExecutorResult {
                IsSuccessful = true,
            };
        }
    }
}
