/*
 * Wraps one command for the UI. It subscribes to the command's handled, succeeded and failed
 * callbacks and re-raises each as its own event carrying the command and result, and keeps the
 * last handled result so Succeeded and Failed can be read afterwards. CanExecute and ErrorMessages
 * read the status stored by CalculateCanExecuteStatus, so that method must run before either is
 * read. Execute marks the task as executing, raises OnExecute, then runs the command; only
 * SetTaskFinished clears the flag again.
 */
using System;
using Galtenix.Components.UI.Views;
using Infrastructure.Framework.Commands;
using Infrastructure.Helpers;
using Integration.Components;
using Torvoza.Galtenix.Revit;

namespace Galtenix.Components.UI
{
    public class CommandTask : ITaskOwner
    {

        public bool IsExecuting { get; private set; }
        /// <summary>
        /// Set by the handled callback. It is null until the command has been handled once, so
        /// before that both Succeeded and Failed read false.
        /// </summary>
        CommandResult result;

        /// <summary>
        /// Each event starts as an empty delegate so it can be invoked without a null check, even
        /// when no one has subscribed.
        /// </summary>
        public EventHandler<CommandEventArgs> OnExecute = (sender, args) => { };
        public EventHandler<CommandEventArgs> OnExecuted = (sender, args) => { };
        public EventHandler<CommandEventArgs> OnSucceeded = (sender, args) => { };
        public EventHandler<CommandEventArgs> OnFailed = (sender, args) => { };

        public CommandTask(ICommandFor<ICommand> command)
        {
            Command = command;
            // The callbacks are registered once, here, so every later run of the command reports
            // through the same events.
            Command.Handled((c, r) =>
            {
                result = r;
                OnExecuted(this, new CommandEventArgs
                {
                    Result = r,
                    Command = c
                });
            });
            Command.Succeeded((c, r) =>
            {
                OnSucceeded(this, new CommandEventArgs
                {
                    Result = r,
                    Command = c
                });
            });
            Command.Failed((c, r) =>
            {
                OnFailed(this, new CommandEventArgs
                {
                    Result = r,
                    Command = c
                });
            });
        }

        public ICommandFor<ICommand> Command { get; set; }

        public bool CanExecute
        {
            get { return CanExecuteStatus.CanExecute; }
        }

        public void Execute()
        {
            // Set before the command runs, so an owner that reads IsExecuting during the run sees
            // the task as busy.
            IsExecuting = true;
            OnExecute(this, new CommandEventArgs {Command = Command.Instance});
            // The command is run with a null parameter; its result arrives later through the
            // callbacks registered in the constructor.
            Command.Execute(null);
        }

        public string ErrorMessages
        {
            get
            {
                // An executable status gives an empty string; otherwise every error is joined into
                // one multiline string.
                return CanExecuteStatus.CanExecute
                    ? string.Empty
                    : CanExecuteStatus.AllErrors.BuildMultilineString();
            }
        }

        public void CalculateCanExecuteStatus()
        {
            CanExecuteStatus = Command.CheckCanExecute();
        }

        public CanExecuteStatus CanExecuteStatus { get; private set; }
        
        public void SetTaskExecuting(string message)
        {
            IsExecuting = true;

        }

        public void SetTaskFinished()
        {
            IsExecuting = false;
        }

        public bool Succeeded
        {
            // A result must exist and report success; with no result yet, this and Failed are both
            // false.
            get { return result != null && result.Success; }
        }

        public bool Failed
        {
            get { return result != null && !result.Success; }
        }
    }
}
