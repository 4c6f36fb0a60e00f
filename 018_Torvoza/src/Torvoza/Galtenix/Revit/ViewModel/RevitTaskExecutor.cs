/*
 * Runs Revit work inside a paired transaction, one on the Galtenix project connection and one
 * Revit Transaction, so that the two are committed or rolled back together. The overloads taking
 * an ITaskOwner queue the work as a one-time plugin task, which builds its command data from the
 * active document when it runs. The overloads taking IRevitCommandData run at once and return
 * whether both commits succeeded. The connection transaction begins first, then the Revit
 * transaction starts and the body runs. Revit commits before the connection does.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Revit.Classes;
using System;
using ProjectBase = Torvoza.Galtenix.Classes.ProjectBase;

namespace Torvoza.Galtenix.Revit.ViewModel {
    /// <summary>
    /// Utility class for encapsulating any task requiring the Revit API.
    /// </summary>
    public static class RevitTaskExecutor {
        public static void ExecuteInTransaction(string transactionName, Action<IRevitCommandData> body, ITaskOwner owner) {
            ExecuteInTransaction(transactionName, (data, transaction) => body.Invoke(data), owner);
        }

        /// <summary>
        /// Returns as soon as the task is queued, so the caller gets no success value.
        /// </summary>
        public static void ExecuteInTransaction(string transactionName, Action<IRevitCommandData, Transaction> body, ITaskOwner owner) {
            void task(UIApplication ui) {
                // The document is resolved when the task runs, not when it is queued.
                var data = new RevitIdelingCommandData(ui.ActiveUIDocument.Document);
                ExecuteInTransaction(transactionName, (transaction) => body.Invoke(data, transaction), data);
            }

            GaltenixRevitPlugin.EnqueueOneTimeTask(task, owner, null);
        }

        public static bool ExecuteInTransaction(string transactionName, Action body, IRevitCommandData data) {
            return ExecuteInTransaction(transactionName, transaction => body.Invoke(), data);
        }

        public static bool ExecuteInTransaction(string transactionName, Action<Transaction> body, IRevitCommandData data) {
            Transaction trans = null;
            try {

                // Nothing in Revit has been started yet, so failing here needs no rollback.
                if(!ProjectBase.CurrentInstance.Connection.BeginTransaction()) {
                    return false;
                }

                try {
                    trans = RevitUtils.InitializeTransaction(data.Document);

                    // The connection transaction is rolled back so it is not left open when Revit
                    // refuses to start.
                    if(trans.Start(transactionName) != TransactionStatus.Started) {
                        ProjectBase.CurrentInstance.Connection.Rollback();
                        return false;
                    }

                    body.Invoke(trans);


                    // The body receives the Transaction and may end it itself. A RolledBack status
                    // counts as failure below, while Uninitialized or Committed throws, and the
                    // handlers below then roll back the connection.
                    switch(trans.GetStatus()) {
                        case TransactionStatus.Uninitialized:
                        case TransactionStatus.Committed:
                            // This should not happen.
                            throw new ApplicationException(
                                "Attempting to commit a transaction that is in an invalid state.");
                    }

                    // For example, if the body calls trans.RollBack(), the status is RolledBack
                    // and Commit is skipped by short-circuit. The connection is then rolled back
                    // and false is returned.
                    if(trans.GetStatus() == TransactionStatus.RolledBack || trans.Commit() != TransactionStatus.Committed) { // transaction did not commit successfully. Abort whole thing, Galtenix wise.
                        ProjectBase.CurrentInstance.Connection.Rollback();

                        // Rollback if commit was unsucessful:
                        if(trans.GetStatus() != TransactionStatus.RolledBack) {
                            // If Commit returned some status other than Committed, the Revit
                            // transaction may still be open.
                            trans.RollBack();
                        }

                        return false;
                    }
                } catch(Exception e) {

                    if(trans != null) {
                        // Only a Revit transaction still in progress is rolled back here; the
                        // exception is then rethrown so the outer handler rolls back the
                        // connection.
                        switch(trans.GetStatus()) {
                            case TransactionStatus.Uninitialized:
                            case TransactionStatus.Committed:
                            case TransactionStatus.RolledBack:
                                // No need to rollback
                                break;

                            default:
                                trans.RollBack();
                                break;
                        }
                    }

                    throw;
                }


                // Revit has already committed at this point, so a false result from the connection
                // leaves the Revit changes in place.
                return ProjectBase.CurrentInstance.Connection.Commit();
            } catch(Exception e) {
                // Every exception, including ones rethrown by the inner handler, rolls back the
                // connection before propagating.
                ProjectBase.CurrentInstance.Connection.Rollback();
                throw;
            }
        }


    }
}
