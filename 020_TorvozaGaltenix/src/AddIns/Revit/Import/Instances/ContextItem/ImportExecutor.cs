/*
 * Runs a batch of command requests through the composite handler inside an exception-handling
 * wrapper. It raises an event after each command and turns the wrapper's success flag into a
 * result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Integration.Commands;
using Infrastructure.Integration.ExceptionHandling;
using Infrastructure.Syntax;

namespace AddIns.Revit.Import.Instances.ContextItem
{
    public class ImportExecutor
    {
        private readonly CommandExecutionExceptionHandler executor;
        private readonly ICommandHandlerComposite commandHandler;

        public ImportExecutor(ICommandHandlerComposite commandHandler,
            CommandExecutionExceptionHandler executor)
        {
            this.executor = executor;
            this.commandHandler = commandHandler;
        }

        #region Public Events

        public event Action<ICompositeCommandResult> CmdExecuted;

        #endregion

        #region Public Methods

        public Result<IEnumerable<ICompositeCommandResult>> ExecuteCommands(
            IEnumerable<ICommandRequest> commands)
        {
            IList<ICompositeCommandResult> results = new List<ICompositeCommandResult>();
            // Every command in the batch shares this one execution context.
            var executionContext = new CommandExecutionContextProvider();
            // ToList forces the lazy Select to run inside the wrapper, so commands execute in
            // order there. The results variable is reassigned only once every command has
            // finished.
            var successful = executor.ExecuteAndHandle(() => 
                results = commands.Select(c =>
                {
                    var res = commandHandler.Handle(c, executionContext);
                    // The event is raised as each command completes, so listeners may already have
                    // seen results from a batch that later reports failure.
                    CmdExecuted?.Invoke(res);
                    return res;
                }).ToList());
            // On failure an error result is returned and any partial results are dropped.
            return successful
                ? Result<IEnumerable<ICompositeCommandResult>>.OK(results)
                : Result<IEnumerable<ICompositeCommandResult>>.Error(string.Empty);
        }

        #endregion
    }
}
