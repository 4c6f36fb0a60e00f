using System;
using Frontend.Infrastructure.Commands;
using Torvoza.Galtenix.View;

namespace Torvoza.Galtenix.ArchiCAD
{
    /// <summary>
    /// Used whenever a delegate gets called in the three projects from the C# compiler.
    /// The csLibrary project is already wrapped with a native try/catch blocke
    /// If we dont wrapp it with a try/catch it will crash the process aka archicad
    /// </summary>
    public class ACDelegateCommand : DelegateCommand
    {
        public ACDelegateCommand(Action<object> execute) : base(execute)
        {
        }

        public ACDelegateCommand(Action execute) : base(execute)
        {
        }

        public ACDelegateCommand(Action execute, Func<bool> canExecute) : base(execute, canExecute)
        {
        }

        public ACDelegateCommand(Action<object> execute, Predicate<object> canExecute) : base(execute, canExecute)
        {
        }

        /// <summary>
        /// Command handlers run on the host's call stack, so exceptions are handled here; a failing
        /// CanExecute disables the command.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            try
            {
                return base.CanExecute(parameter);
            }
            catch (Exception e)
            {
                ErrorHandler.HandleException(e);
            }

            return false;
        }

        public override void Execute(object parameter)
        {
            try
            {
                base.Execute(parameter);
            }
            catch (Exception e)
            {
                ErrorHandler.HandleException(e);
            }
        }
    }
}
