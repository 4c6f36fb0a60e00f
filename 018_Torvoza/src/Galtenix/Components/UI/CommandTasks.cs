/*
 * Runs a batch of CommandTask objects as one unit and reports once every task has a result. Each
 * task's success or failure is recorded per command in one of two dictionaries under a lock. When
 * the number recorded equals the number of tasks, the batch raises OnCompletedWithFailures if any
 * task failed, and otherwise OnCompletedWithSuccesses. Execute clears old results and queues each
 * task into the host separately, with the batch as owner. IsExecuting and CanExecute are worked
 * out from the tasks on each read, and OnIsExecutingChanged is raised whenever that state may have
 * changed so listeners can read it again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galtenix.Components.UI.Views;
using Infrastructure.Extensions;
using Infrastructure.Framework.Commands;
using Torvoza.Galtenix.Revit;

namespace Galtenix.Components.UI
{
    public class CommandTasks : ITaskOwner
    {
        private readonly IEnumerable<CommandTask> commands;

        private object syncLock = new object();

        /// <summary>
        /// Keyed by command instance, so a second report for the same command replaces the first
        /// result instead of adding an entry.
        /// </summary>
        private readonly Dictionary<ICommand, CommandResult> succeeded = new Dictionary<ICommand, CommandResult>();
        private readonly Dictionary<ICommand, CommandResult> failed = new Dictionary<ICommand, CommandResult>();

        public EventHandler<MultiCommandEventArgs> OnCompletedWithFailures = (sender, args) => { };
        public EventHandler<MultiCommandEventArgs> OnCompletedWithSuccesses = (sender, args) => { };
        public EventHandler OnIsExecutingChanged = (sender, args) => { };

        public CommandTasks(IEnumerable<CommandTask> commands)
        {
            // Copied to an array so the repeated Any, Count and ForEach calls all see the same
            // task objects that SetupCommands wired its handlers to.
            this.commands = commands.ToArray();
            SetupCommands();
        }

        public IEnumerable<ICommand> Commands
        {
            get { return commands.Select(c => c.Command.Instance); }
        }

        public bool HasTasks
        {
            get { return commands.Any(); }
        }

        public bool IsExecuting
        {
            get { return commands.Any(c => c.IsExecuting); }
        }

        public bool CanExecute
        {
            // The batch can run if at least one task can, and never while any task is still
            // executing.
            get { return commands.Any(c => c.CanExecute) && !IsExecuting; }

        }

        public void Execute()
        {
            if (!CanExecute)
            {
                return;
            }

            // Results from an earlier run are cleared first, so the completion count starts again
            // from zero.
            ClearResults();

            foreach (var cmd in commands)
            {
                // Each task is queued into the host separately with this batch as owner, so the
                // host reports start and finish through SetTaskExecuting and SetTaskFinished.
                GaltenixRevitPlugin.EnqueueOneTimeTask(
                    ui =>
                    {
                        cmd.Execute();
                    }, this);

                // Raised after each task is queued, and once more after the loop, so listeners can
                // re-read IsExecuting as tasks are added.
                OnIsExecutingChanged(this, EventArgs.Empty);
            }

            OnIsExecutingChanged(this, EventArgs.Empty);
        }

        public void CalculateCanExecuteStatus()
        {
            commands.ForEach(c => c.CalculateCanExecuteStatus());
        }

        private void ClearResults()
        {
            lock (syncLock)
            {
                succeeded.Clear();
                failed.Clear();
            }
        }

        private void SetupCommands()
        {
            foreach (var command in commands)
            {
                // A task starting changes the batch's IsExecuting, so listeners are told to read
                // it again.
                command.OnExecute += (sender, args) => OnIsExecutingChanged(this, EventArgs.Empty);

                command.OnFailed += (s, args) => AddFailed(args.Command, args.Result);
                command.OnSucceeded += (s, args) => AddSucceeded(args.Command, args.Result);
            }
        }

        private void AddSucceeded(ICommand command, CommandResult result)
        {
            lock (syncLock)
            {
                if (!succeeded.ContainsKey(command))
                {
                    succeeded.Add(command, result);
                }else
                    succeeded[command] = result;
            }

            RaiseIfCompleted();
        }

        private void AddFailed(ICommand command, CommandResult result)
        {
            lock (syncLock)
            {
                if (!failed.ContainsKey(command))
                {
                    failed.Add(command, result);
                }
                else
                    failed[command] = result;
            }

            RaiseIfCompleted();
        }

        private void RaiseIfCompleted()
        {
            // Completion needs one recorded result per task. For example, with 3 tasks and only 2
            // results recorded, 2 does not equal 3, so nothing is raised yet.
            if (succeeded.Count + failed.Count != commands.Count())
            {
                return;
            }
            if (failed.Any())
            {
                OnCompletedWithFailures(
                    this,
                    new MultiCommandEventArgs { CommandResults = failed.Select(k => k.Value) });
                // Clearing here also empties succeeded, so the check below finds nothing. For
                // example, with 1 failure and 2 successes out of 3, only the failure event is
                // raised, with one result.
                ClearResults();
            }
            if (succeeded.Any())
            {
                OnCompletedWithSuccesses(
                    this,
                    new MultiCommandEventArgs { CommandResults = succeeded.Select(k => k.Value) });
                ClearResults();
            }
        }

        /// <summary>
        /// The message is not passed on; listeners are only told that IsExecuting may have changed.
        /// </summary>
        public void SetTaskExecuting(string message)
        {
            OnIsExecutingChanged(this, EventArgs.Empty);
        }

        public void SetTaskFinished()
        {
            // The host reports to the batch, the owner each task was queued with, after its last
            // task; every task has run then, so each is finished too.
            commands.ForEach(c => c.SetTaskFinished());
            OnIsExecutingChanged(this, EventArgs.Empty);
        }
    }
}
