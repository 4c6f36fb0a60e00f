/*
 * Forms a chain of validators, each typed to one request type. Validate uses this link's typed
 * overload when the request matches it, and otherwise passes the request to the successor set
 * through SetSuccessor. If no link in the chain matches, it throws CommandPipelineException.
 * CanValidate walks the chain the same way without validating. SetSuccessor returns this so that
 * the setup can be written fluently.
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

        public ICommandValidationResult Validate(ICommandRequest cmd, ICommandExecutionContext context)
        {
            if (cmd == null)
            {
                throw new ArgumentNullException("cmd");
            }

            if (CanValidateConcrete(cmd))
            {
                // An override of CanValidateConcrete must accept only TRequest instances,
                // otherwise this cast throws InvalidCastException.
                return Validate((TRequest)cmd, context);
            }

            if (Next != null)
            {
                return Next.Validate(cmd, context);
            }

            throw new CommandPipelineException(string.Format("Validator for the command of type \"{0}\" is not defined.", cmd.GetType()));
        }

        bool ICommandValidator.CanValidate(ICommandRequest cmd)
        {
            return CanValidateConcrete(cmd) || (Next != null && Next.CanValidate(cmd));
        }

        protected virtual bool CanValidateConcrete(ICommandRequest cmd)
        {
            return cmd is TRequest;
        }

        protected abstract ICommandValidationResult Validate(TRequest request, ICommandExecutionContext context);
    }
}
