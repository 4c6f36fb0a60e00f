/*
 * Validates a command request and, if it is still valid, passes the validator's command to the
 * executor chain. Both outcomes are wrapped in one result.
 */
namespace Infrastructure.Integration.Commands {
    public class CommandHandlerBasic : ICommandHandler {
        private readonly ICommandExecutor executor;
        private readonly ICommandValidator validator;

        public CommandHandlerBasic(ICommandExecutor executor, ICommandValidator validator) {
            this.executor = executor;
            this.validator = validator;
        }

        /// <summary>
        /// Only the validator decides; the context is not used here.
        /// </summary>
        protected bool CanHandle(ICommandRequest cmd, ICommandExecutionContext context) {
            return validator.CanValidate(cmd);
        }

        protected ICommandResult Handle(ICommandRequest cmd, ICommandExecutionContext context) {
            ICommandValidationResult validationResult = validator.Validate(cmd, context);
            var result = new CommandHandlerBasicResult {
                Request = cmd,
                ValidationResult = validationResult
            };

            // When validation fails, ExecutionResult stays unset and the executor is not called.
            if (validationResult.IsStillValid) {
                // Runs the command taken from the validation result, not the request itself.
                ICommandExecutionResult executionResult = executor.Execute(validationResult.Command);
                result.ExecutionResult = executionResult;
            }

            return result;
        }

        ICommandResult ICommandHandler.Handle(ICommandRequest cmd, ICommandExecutionContext context) {
            if (CanHandle(cmd, context)) {
                return Handle(cmd, context);
            }
            // Reached when the validator cannot validate this request.
            throw new CommandPipelineException(string.Format("Command \"{0}\" couldn't be handled.", cmd));
        }
    }
}
