/*
 * Runs a delegate command and passes any exception it throws to CommandErrorHandling instead of
 * letting it escape.
 */
using System;
using Torvoza.Galtenix.Revit.ExternalCommands;
using Torvoza.MVVM;

namespace Torvoza.Galtenix.Revit {
	public class RevitDelegateCommand : DelegateCommand {
		public RevitDelegateCommand(Action<object> execute)
			: base(execute) {
		}
		public RevitDelegateCommand(Action<object> execute, Predicate<object> canExecute)
			: base(execute, canExecute) {
		}

		public override void Execute(object parameter) {
			try {
				base.Execute(parameter);
			}
			catch(Autodesk.Revit.Exceptions.ModificationOutsideTransactionException) {
				CommandErrorHandling.HandleException(new GaltenixException("The operation cannot be executed at this moment. The model is temporary in a read-only state. Please try again later."), false);
			}
			catch(Exception ex) {
				CommandErrorHandling.HandleException(ex, false);
			}
		}
	}
}
