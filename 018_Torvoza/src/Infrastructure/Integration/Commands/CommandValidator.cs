/*
 * Base for a chain of validators, each handling one request type. Validate runs the concrete check
 * when CanValidateConcrete accepts the request. Otherwise it passes the request to the successor
 * set by SetSuccessor, and it throws CommandPipelineException when the chain ends without a match.
 * CanValidate asks the same question along the chain without validating.
 */
using System;

namespace Infrastructure.Integration.Commands
{
    public abstract class CommandValidator<TRequest> : ICommandValidator
        where TRequest : ICommandRequest
    {
        private ICommandValidator Next { get; set; }

        public ICommandValidator SetSuccessor(ICommandValidator next)
        {
            Next = next;
            return this;
        }

        public ICommandValidationResult Validate(
            ICommandRequest cmd,
            ICommandExecutionContext context)
        {
            if (cmd == null) throw new ArgumentNullException("cmd");

            if (CanValidateConcrete(cmd))
            {
                return Validate((TRequest) cmd, context);
            }

            if (Next != null)
            {
                return Next.Validate(cmd, context);
            }

            throw new CommandPipelineException(
                string.Format("Validator for the command of type \"{0}\" is not defined.",
                    cmd.GetType()));
        }

        /// <summary>
        /// Explicit implementation, so CanValidate is reachable only through the ICommandValidator
        /// interface.
        /// </summary>
        bool ICommandValidator.CanValidate(ICommandRequest cmd)
        {
            return CanValidateConcrete(cmd) 
                || (Next != null && Next.CanValidate(cmd));
        }

        protected virtual bool CanValidateConcrete(ICommandRequest cmd)
        {
            return cmd is TRequest;
        }

        protected abstract ICommandValidationResult Validate(TRequest request, ICommandExecutionContext context);
    }
}
