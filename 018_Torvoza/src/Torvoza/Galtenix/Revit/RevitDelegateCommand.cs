/*
 * Wraps the base delegate command so that an exception thrown while the command executes goes to
 * CommandErrorHandling.HandleException instead of reaching the caller.
 */
using System;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Infrastructure;
using Torvoza.Galtenix.Revit.ExternalCommands;

// ReSharper disable once CheckNamespace
namespace Torvoza.Galtenix.Revit {
    public class RevitDelegateCommand : DelegateCommand {
        #region Constructors

        public RevitDelegateCommand( Action<object> execute ) : base(execute) {
        }

        public RevitDelegateCommand( Action<object> execute, Predicate<object> canExecute ) : base(execute, canExecute) {
        }

        #endregion

        #region Overriding

        /// <summary>
        /// The constructors only forward to the base class, so this override is the one behavior
        /// added here.
        /// </summary>
        public override void Execute( object parameter ) {
            try {
                base.Execute(parameter);
            }
            catch (Exception exception) {
                CommandErrorHandling.HandleException(exception, false);
            }
        }

        #endregion
    }
}
