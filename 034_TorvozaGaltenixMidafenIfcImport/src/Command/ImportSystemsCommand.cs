/*
 * Imports the selected systems into the project database inside one transaction, then commits or
 * rolls back depending on whether the logger recorded any errors. Execute opens the transaction on
 * the project's raw connection, runs Import on each included, classified system and then passes
 * the overall result to those same systems. On success it shows a summary, closes the import
 * window and clears the IFC cache.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Torvoza.Galtenix.Midafen.IfcImport.ViewModel;
using Torvoza.Galtenix.Classes;
using System.Data;
using Torvoza.Galtenix.Language;
using System.Data.Common;
using System.Linq;
using System.Windows;
using Npgsql;
using System.Windows.Threading;
using System.Collections;

namespace Torvoza.Galtenix.Midafen.IfcImport.Command {
	internal class ImportSystemsCommand : ICommand {
		private IEnumerable<SystemViewModel> systems;
		private Project project;
		private MidafenImportViewModel importVM;
 
		public ImportSystemsCommand(MidafenImportViewModel importVM, IEnumerable<SystemViewModel> systems, Project project) {
			this.importVM = importVM;
			this.systems = systems;
			this.project = project;
		}

		#region ICommand Members

		/// <summary>
		/// Subscriptions are dropped; CanExecute always returns true, so there is no change to
		/// signal.
		/// </summary>
		public event EventHandler CanExecuteChanged {
			add {}
			remove { }
		}

		private MidafenImportLogger Logger { get; set; }

		public bool CanExecute(object parameter) { 
			return true;
		}

		public void Execute(object parameter) {
			TdbManager tdbManager = (TdbManager)project.TdbManager;

			Logger = new MidafenImportLogger();

			NpgsqlTransaction trans = project.RawConnection.BeginTransaction();

			try {
				foreach (SystemViewModel system in systems.Where(s => s.IsIncluded && s.Classification != null)) {
					if (!system.Import(Logger)) {
						// Logging an error here is what later makes success false and rolls back
						// every system, not just this one.
						Logger.LogErr(string.Format(Language.Language.GetLang("LANG_IMPORT_OF_SYSTEM_FAILED"), system.Name));
					}
				}
			}
			catch (Exception e) {
				trans.Rollback();
				
				var exeptionWrapper = new ApplicationException("Fatal error importing from IFC to MIDAFEN", e);

				// The wrapped exception is queued to be thrown later on this thread's dispatcher.
				// Because of the return, SetImportStatus is not called on this path.
				Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() => {
					throw exeptionWrapper;
				}));

				return;
			}

			var success = Logger.NoErrors == 0;

			// Same filter as the import loop, so each system that ran Import gets its status back.
			foreach (SystemViewModel system in systems.Where(s => s.IsIncluded && s.Classification != null)) {
				system.SetImportStatus(success);
			}

			if (!success) {
				trans.Rollback();
				MessageBox.Show(Logger.GetWarningMessage(Language.Language.GetLang("LANG_IMPORT_FAILED")));
			}
			else {
				trans.Commit();

				string successMessageSummary = string.Format(Language.Language.GetLang("LANG_MIDAFEN_SYSTEM_IMPORT_SUMMARY"), 
					Logger.NoSystemsImported,
					Logger.NoComponentsImported, 
					Logger.NoComponentsUpdated);

				if (Logger.NoWarnings > 0) {
					MessageBox.Show(Logger.GetWarningMessage(String.Format("{0}\n\n", successMessageSummary)));

				}
				else {
					MessageBox.Show(successMessageSummary);
				}

				importVM.CloseWindow();
				tdbManager.ClearIfcCache();
			}
		}

		#endregion

	}
}
