/*
 * Runs a sequence of command requests through a composite handler inside an exception-handling
 * wrapper. All commands share one execution context, and an event is raised after each one. The
 * result is an error with an empty message if the wrapper reports failure, and otherwise the list
 * of per-command results.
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
         public ImportExecutor(ICommandHandlerComposite commandHandler, CommandExecutionExceptionHandler executor)
         {
             this.executor = executor;
             this.commandHandler = commandHandler;
         }

         public event Action<ICompositeCommandResult> CmdExecuted;
         
         public Result<IEnumerable<ICompositeCommandResult>> ExecuteCommands(IEnumerable<ICommandRequest> commands)
         {
             IList<ICompositeCommandResult> results = new List<ICompositeCommandResult>();
             var executionContext = new CommandExecutionContextProvider();
             // ToList forces every command to run inside the wrapped delegate; a lazy Select would
             // defer handling until after the wrapper returned, outside its exception handling.
             var isSuccess = executor.ExecuteAndHandle(
                 () => {results= commands.Select(c =>
                     {
                         var r= commandHandler.Handle(c, executionContext);
                         // Subscribers see each result as soon as its command finishes, before the
                         // next command runs.
                         CmdExecuted?.Invoke(r);
                         return r;
                     }
             ).ToList();});
             if (!isSuccess)
             {
                 return Result<IEnumerable<ICompositeCommandResult>>.Error(string.Empty);
             }
             return Result<IEnumerable<ICompositeCommandResult>>.OK(results);
         }
     }
}
