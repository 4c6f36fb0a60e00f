/*
 * Runs a composite request by passing each of its basic requests, in order, to an inner handler,
 * all within one execution context taken from the provider. Each successful part is reported to
 * the context. The first failing part stops the run and returns the partial result without
 * committing. The context is committed only after every part succeeds. An exception from any part
 * is rethrown as CommandExecutionException naming both the composite and the part. Only
 * CommandRequestComposite instances are accepted; any other request throws
 * CommandPipelineException.
 */
using System;

namespace Infrastructure.Integration.Commands
{
    public class CommandHandlerComposite : ICommandHandlerComposite
    {
        private readonly ICommandHandler basicCommandHandler;

        public CommandHandlerComposite(ICommandHandler basicCommandHandler)
        {
            this.basicCommandHandler = basicCommandHandler;
        }

        protected bool CanHandle(ICommandRequest cmd)
        {
            return cmd is CommandRequestComposite;
        }

        protected ICompositeCommandResult Handle(ICommandRequest cmd, CommandExecutionContextProvider contextProvider)
        {
            var context = contextProvider.GetNext();
            var result = new CommandHandlerCompositeResult { Request = cmd };

            foreach (var basicRequest in cmd.BasicRequests)
            {
                try
                {
                    ICommandResult basicResult = basicCommandHandler.Handle(basicRequest, context);
                    result.Add(basicResult);
                    if (basicResult.IsSuccessful)
                    {
                        context.ReportResult(basicResult);
                    }
                    else
                    {
                        // Returning here skips the Commit below, so a partly executed composite
                        // never commits its context.
                        return result;
                    }
                }
                catch (Exception e)
                {
                    throw new CommandExecutionException(string.Format("Unable to execute: \"{0} ({1})\".", cmd.Description, basicRequest.Description), e);
                }
            }

            // This point is reached only when every basic request succeeded, including the case of
            // a composite with no basic requests.
            contextProvider.Commit(context);

            return result;
        }

        ICompositeCommandResult ICommandHandlerComposite.Handle(ICommandRequest cmd, CommandExecutionContextProvider contextProvider)
        {
            if (CanHandle(cmd))
            {
                return Handle(cmd, contextProvider);
            }

            throw new CommandPipelineException(string.Format("Command \"{0}\" couldn't be handled.", cmd));
        }
    }
}
