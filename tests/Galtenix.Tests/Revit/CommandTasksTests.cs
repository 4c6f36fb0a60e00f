using System;
using Galtenix.Components.UI;
using Infrastructure.Framework.Commands;
using Xunit;

namespace Galtenix.Tests.Revit
{
    // A batch of commands (018 CommandTasks, behind AggregateTaskOwnerCommand) queues each task into the
    // host with the batch as owner: the host runs the task's action (CommandTask.Execute) and, after the
    // batch's last task, tells the batch it has finished. The batch can then run again.
    public class CommandTasksTests
    {
        private sealed class Command : ICommand { }

        private sealed class CommandFor : ICommandFor<ICommand>
        {
            public ICommand Instance { get; set; } = new Command();
            public event EventHandler CanExecuteChanged { add { } remove { } }
            public bool CanExecute(object parameter) => true;
            public void Execute(object parameter) { }
            public void Handled(Action<ICommand, CommandResult> callback) { }
            public void Succeeded(Action<ICommand, CommandResult> callback) { }
            public void Failed(Action<ICommand, CommandResult> callback) { }
            public CanExecuteStatus CheckCanExecute() => new CanExecuteStatus();
        }

        [Fact]
        public void A_batch_that_ran_once_can_run_again()
        {
            var task = new CommandTask(new CommandFor());
            var batch = new CommandTasks(new[] { task });
            batch.CalculateCanExecuteStatus();
            Assert.True(batch.CanExecute);

            task.Execute();          // the host runs the queued action
            batch.SetTaskFinished(); // and reports the finish to the owner it was given: the batch

            Assert.False(batch.IsExecuting);
            Assert.True(batch.CanExecute);
        }
    }
}
