/*
 * Combines several commands into one UI command. The constructor wraps each command in a
 * CommandTask, collects them into a CommandTasks batch, and forwards the batch's completion and
 * executing-state events. Execute, when allowed, publishes CommandExecuting, runs the batch and
 * raises CanExecuteChanged. When the batch completes, whether with failures or with successes, a
 * CommandExecuted message naming this aggregate is published. CanExecute requires both that the
 * batch can run and that the predicate holds; by default the predicate is that the batch is not
 * executing.
 */
using System;
using System.Collections.Generic;
using Frontend.Infrastructure.Notification;
using System.Linq;
using Integration.Components;
using Infrastructure.Framework.Commands;
using Torvoza.Galtenix.Revit;
using Infrastructure.Helpers;

namespace Galtenix.Components.UI.Views
{
    public abstract class AggregateTaskOwnerCommand
        : TaskOwnerCommand, IAmAnAggregate, IAmAggregatable
    {
        private readonly IMessenger messenger;
        private readonly CommandTasks commands;

        public EventHandler<MultiCommandEventArgs> OnCompletedWithFailures = (sender, args) => { };
        public EventHandler<MultiCommandEventArgs> OnCompletedWithSuccesses = (sender, args) => { };

        protected AggregateTaskOwnerCommand(
            IEnumerable<ICommandFor<ICommand>> commands,
            IMessenger messenger)
        {
            // Materialized so Commands and the tasks built from it below refer to the same command
            // objects.
            Commands = commands.ToArray();
            this.messenger = messenger;
            // The lambda reads this.commands only when it is called, so it works even though the
            // field is assigned further down.
            canExecute = o => !this.commands.IsExecuting;
            // Both outcomes publish the same CommandExecuted message, replacing the empty
            // defaults; more handlers can still be added with +=.
            OnCompletedWithFailures = (o, a) => this.messenger.Publish(new CommandExecuted { Command = this });
            OnCompletedWithSuccesses = (o, a) => this.messenger.Publish(new CommandExecuted { Command = this });
            // A fresh identifier for each instance.
            Id = Guid.NewGuid();

            this.commands = 
                new CommandTasks(
                    from c in this.Commands
                    select new CommandTask(c));

            // Handlers are attached after the batch is built, and each forwards the batch's
            // arguments with this aggregate as the sender.
            this.commands.OnCompletedWithFailures += (o, a) => OnCompletedWithFailures(this, a);
            this.commands.OnCompletedWithSuccesses += (o, a) => OnCompletedWithSuccesses(this, a);
            this.commands.OnIsExecutingChanged += (o, a) => OnIsExecutingChanged();
        }

        public IEnumerable<ICommand> ChildCommands
        {
            get { return commands.Commands; }
        }
        public IEnumerable<ICommandFor<ICommand>> Commands { get; private set; }

        public Guid Id { get; set; }

        public string ErrorMessages
        {
            get
            {
                return string.Empty;
            }
        }
        public bool CannotExecute { get { return !CanExecute(null); } }

        public override bool CanExecute(object parameter)
        {
            return commands.CanExecute && canExecute(this);
        }

        public override void Execute(object parameter)
        {
            // Guards against a run while the batch is busy or cannot execute, even when called
            // directly rather than from a bound control.
            if (CannotExecute)
                return;

            messenger.Publish(new CommandExecuting { Command = this });
            commands.Execute();
            RaiseCanExecuteChanged();
        }

        public void CalculateCanExecuteStatus()
        {
            commands.CalculateCanExecuteStatus();
        }

        private void OnIsExecutingChanged()
        {
            RaiseCanExecuteChanged();
        }

        public override void SetTaskExecuting(string message)
        {
            // Host progress reports only lead to a CanExecuteChanged notification; the batch
            // itself tracks which tasks are executing.
            OnIsExecutingChanged();
        }

        public override void SetTaskFinished()
        {
            OnIsExecutingChanged();
        }
    }
}
