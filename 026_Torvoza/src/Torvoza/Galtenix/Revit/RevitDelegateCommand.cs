/*
 * Wraps DelegateCommand so that an exception thrown by the delegate during Execute is passed to
 * CommandErrorHandling.HandleException with false instead of reaching the caller.
 */
using System;
using Frontend.Infrastructure.Commands;
using Torvoza.Galtenix.Revit.ExternalCommands;

namespace Torvoza.Galtenix.Revit
{
    public class RevitDelegateCommand : DelegateCommand
    {
        public RevitDelegateCommand(Action<object> execute) : base(execute) { }
        public RevitDelegateCommand(Action<object> execute, Predicate<object> canExecute) : base(execute, canExecute) { }


        /// <summary>
        /// Only Execute is guarded; CanExecute stays with the base class.
        /// </summary>
        public override void Execute(object parameter)
        {
            try
            {
                base.Execute(parameter);
            }
            catch (Exception ex)
            {
                CommandErrorHandling.HandleException(ex, false);
            }
        }
    }
}
