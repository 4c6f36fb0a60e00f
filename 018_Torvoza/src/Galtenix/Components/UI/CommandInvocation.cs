/*
 * Plain data carriers for command events: EventArgs pairing a command with its result, and two
 * message classes that each hold a task-owner command.
 */
using System;
using Infrastructure.Framework.Commands;

namespace Galtenix.Components.UI
{
    public class CommandEventArgs : EventArgs
    {
        public ICommand Command { get; set; }
        public CommandResult Result { get; set; }
    }
    public class CommandExecuting
    {
        public ITaskOwnerCommand Command { get; set; }
    }
    public class CommandExecuted {
        public ITaskOwnerCommand Command { get; set; }
    }
}
