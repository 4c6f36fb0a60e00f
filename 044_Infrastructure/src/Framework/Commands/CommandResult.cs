using System;
using System.Collections.Generic;
using System.Linq;

namespace Infrastructure.Framework.Commands
{
    /// <summary>
    /// The outcome of handling one command: it succeeded when nothing was thrown and no validation or
    /// security message stands against it.
    /// </summary>
    public class CommandResult
    {
        public CommandResult()
        {
            ValidationMessages = new List<string>();
            SecurityMessages = new List<string>();
        }

        public ICommand Command { get; set; }
        public Exception Exception { get; set; }
        public string ExceptionMessage { get; set; }
        public List<string> ValidationMessages { get; }
        public List<string> SecurityMessages { get; }

        public IEnumerable<string> AllValidationMessages => ValidationMessages;

        public bool Invalid => ValidationMessages.Any();
        public bool Unauthorized => SecurityMessages.Any();
        public bool Success => Exception == null && !Invalid && !Unauthorized;
    }

    /// <summary>
    /// Whether a command may run now, with the reasons when it may not.
    /// </summary>
    public class CanExecuteStatus
    {
        /// <summary>No errors: the command may run.</summary>
        public CanExecuteStatus() : this(null) { }

        public CanExecuteStatus(IEnumerable<string> errors)
        {
            AllErrors = (errors ?? Enumerable.Empty<string>()).ToList();
        }

        public IEnumerable<string> AllErrors { get; }
        public bool CanExecute => !AllErrors.Any();
    }

    /// <summary>
    /// The messages of validating a command's input.
    /// </summary>
    public class CommandValidationResult
    {
        public CommandValidationResult(IEnumerable<string> messages)
        {
            ValidationMessages = (messages ?? Enumerable.Empty<string>()).ToList();
        }

        public IEnumerable<string> ValidationMessages { get; }
        public bool IsValid => !ValidationMessages.Any();
    }

    /// <summary>
    /// A command made runnable: callers subscribe to its outcome and ask whether it may run.
    /// </summary>
    public interface ICommandProcess
    {
        void Handled(Action<ICommand, CommandResult> callback);
        void Succeeded(Action<ICommand, CommandResult> callback);
        void Failed(Action<ICommand, CommandResult> callback);
        CanExecuteStatus CheckCanExecute();
    }
}
