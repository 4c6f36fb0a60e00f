/*
 * Adapts commands to WPF's ICommand while also acting as the owner of tasks queued into the host.
 * TaskOwnerCommand keeps a predicate that conditions can be added to, along with the
 * CanExecuteChanged event. SimpleTaskOwnerCommand wraps one command and re-raises its handled,
 * succeeded and failed callbacks as its own events. Its Execute sets IsExecuting, notifies bound
 * controls, raises OnExecute and queues the command into the host. The host then reports back
 * through SetTaskExecuting and SetTaskFinished, and each of these updates IsExecuting and raises
 * CanExecuteChanged so the UI checks CanExecute again.
 */
using System;
using Infrastructure.Framework.Commands;
using Infrastructure.Helpers;
using Integration.Components;
using Torvoza.Galtenix.Revit;
using System.Linq;
using System.Collections.Generic;
using Integration.Components.Updating.Occurrences;
using Torvoza.Galtenix.Language;

namespace Galtenix.Components.UI
{
    public abstract class TaskOwnerCommand : ITaskOwnerCommand, System.Windows.Input.ICommand, ITaskOwner, Frontend.Infrastructure.Commands.ICanRaiseCanExecuteChanged
    {
        public abstract bool CanExecute(object parameter);
        public abstract void Execute(object parameter);

        public abstract void SetTaskExecuting(string message);
        public abstract void SetTaskFinished();

        /// <summary>
        /// Null until a subclass assigns it or a condition is added; AddCanExecuteCondition treats
        /// null as "no earlier condition".
        /// </summary>
        protected System.Predicate<object> canExecute;


        public event System.EventHandler CanExecuteChanged;

        protected TaskOwnerCommand()
        {
            // Starts with an empty handler so the event can be raised even when no one has
            // subscribed.
            CanExecuteChanged = (sender, args) => { };
        }

        /// <summary>
        /// Chains the new condition after whatever predicate exists. For example, if the predicate
        /// is !IsExecuting and p is added, the result is !IsExecuting &amp;&amp; p(o). When
        /// IsExecuting is true, p is not evaluated at all.
        /// </summary>
        public void AddCanExecuteCondition(Predicate<object> conditionToAdd)
        {
            var oldCondition = canExecute;
            var newCondition = conditionToAdd;

            canExecute = o =>
                {
                    // If no earlier predicate exists, only the new condition decides.
                    var old = oldCondition == null || oldCondition(o);
                    return old && newCondition(o);
                };
        }
        public void RaiseCanExecuteChanged()
        {

            if (CanExecuteChanged != null)
                CanExecuteChanged(this, EventArgs.Empty);
        }
    }

    public class SimpleTaskOwnerCommand : TaskOwnerCommand
    {
        private readonly ICommandFor<ICommand> cmd;

        public EventHandler<CommandEventArgs> OnExecute = (sender, args) => { };
        public EventHandler<CommandEventArgs> OnExecuted = (sender, args) => { };
        public EventHandler<CommandEventArgs> OnSucceeded = (sender, args) => { };
        public EventHandler<CommandEventArgs> OnFailed = (sender, args) => { };
        
        public SimpleTaskOwnerCommand(ICommandFor<ICommand> cmd)
        {
            // The starting condition blocks a second run while this command is still executing.
            canExecute = o => !IsExecuting;
            this.cmd = cmd;
            // Gives the command a status object before CalculateCanExecuteStatus first runs, so
            // the status-based members below have something to read.
            CanExecuteStatus = new CanExecuteStatus();
            this.cmd.Handled((c, r) =>
            {
                OnExecuted(this, new CommandEventArgs
                {
                    Result = r,
                    Command = c
                });
            });
            this.cmd.Succeeded((c, r) =>
            {
                OnSucceeded(this, new CommandEventArgs
                {
                    Result = r,
                    Command = c
                });
            });
            this.cmd.Failed((c, r) =>
            {
                OnFailed(this, new CommandEventArgs
                {
                    Result = r,
                    Command = c
                });
            });
        }

        public bool IsExecuting { get; private set; }

        public bool IsPlanCommand
        {
            get
            {
                // Tests the wrapped command instance, not this wrapper.
                return Command is IUpdateThePlan;
            }
        }

        public bool IsModelCommand
        {
            get
            {
                return Command is IUpdateTheModel;
            }
        }

        public ICommand Command
        {
            get
            {
                return cmd.Instance;
            }
        }

        public CanExecuteStatus CanExecuteStatus { get; private set; }
        public bool CannotExecute { get { return !CanExecuteStatus.CanExecute; } }

        public string ErrorMessages
        {
            get
            {
                if (CanExecuteStatus.CanExecute)
                    return string.Empty;

                var sanitizedErrors = SanitizeMessages(CanExecuteStatus.AllErrors);

                return sanitizedErrors.BuildMultilineString();
            }
        }

        /// <summary>
        /// Any error that contains the full type name of AddOccurrence is replaced with the
        /// localized permission message; every other error passes through unchanged.
        /// </summary>
        private IEnumerable<string> SanitizeMessages(IEnumerable<string> allErrors)
        {
            return allErrors.Select(error => 
                error.Contains(typeof (AddOccurrence).FullName)
                   ? Language.GetLang("LANG_YOU_DO_NOT_HAVE_PERMISSION_TO_PERFORM_THIS_ACTION_ON_THIS_ARTICLE")
                   : error);
        }

        public void CalculateCanExecuteStatus()
        {
            CanExecuteStatus = cmd.CheckCanExecute();
            // The status changed, so bound controls are told to query CanExecute again.
            RaiseCanExecuteChanged();
        }
        
        public override bool CanExecute(object parameter)
        {
            // Both the stored status and the predicate must allow execution; the predicate is
            // given this wrapper, not the parameter.
            return CanExecuteStatus.CanExecute && canExecute(this);
        }

        public override void Execute(object parameter)
        {
            // Set before the task is queued, so the !IsExecuting condition blocks a second click
            // straight away; only SetTaskFinished clears it.
            IsExecuting = true;
            RaiseCanExecuteChanged();
            OnExecute(this, new CommandEventArgs { Command = cmd.Instance });
            // Queued with this command as owner, so the host reports progress through
            // SetTaskExecuting and SetTaskFinished.
            GaltenixRevitPlugin.EnqueueOneTimeTask(
                ui =>
                {
                    cmd.Execute(null);
                }, this);


        }

        public override void SetTaskExecuting(string message)
        {
            IsExecuting = true;
            RaiseCanExecuteChanged();
        }

        public override void SetTaskFinished()
        {
            IsExecuting = false;
            RaiseCanExecuteChanged();
        }
    }
}
