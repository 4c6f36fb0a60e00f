using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.Classes;
using Action = System.Action;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.RevitServices;
using System;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    using Language = Languages.Language;
    /// <summary>
    /// Handles the initialisation, execution and commit of task programs in Revit.
    /// </summary>
    public static class RevitTaskExecutor
    {
        /// <summary>
        /// Initialises a task dependent IRevitCommandData object and then wraps the given body into
        /// a transaction with the given name.
        /// </summary>
        /// <param name="transactionName">The name of the transaction</param>
        /// <param name="body">The body that is wrapped in the transaction, this is the actual
        /// implementation</param>
        /// <param name="owner">The owner of the task</param>
        public static void ExecuteInTransaction(string transactionName, Action<IRevitCommandData> body, ITaskOwner owner)
        {
            ExecuteInTransaction(transactionName, (data, transaction) =>
            {
                body(data);
            }, owner);
        }

        /// <summary>
        /// Initialises a task dependent IRevitCommandData and a task dependent transaction
        /// object and then wraps the given body into a transaction with the given name.
        /// </summary>
        /// <param name="transactionName">The name of the transaction</param>
        /// <param name="body">The body that is wrapped in the transaction, this is the actual
        /// implementation</param>
        /// <param name="owner">The owner of the task</param>
        public static void ExecuteInTransaction(string transactionName, Action<IRevitCommandData, Transaction> body, ITaskOwner owner)
        {
            // The work is queued and runs later with the UI application, so this overload returns
            // before the body has executed.
            GaltenixRevitPlugin.EnqueueOneTimeTask((ui) =>
            {
                // The data object is built inside the queued task so it refers to the document
                // active when the task runs, not when it was queued.
                var     data        = new RevitIdlingCommandData(ui.ActiveUIDocument.Document);

                bool    success     = ExecuteInTransaction(transactionName, (transaction) =>
                {
                    body(data, (Transaction)transaction);
                }, data);

                // Failures reported as false surface as a dialog; exceptions thrown by the body
                // are not caught at this level.
                if (!success)
                {
                    TaskDialog.Show(Language.GetLang("ERROR"), Language.GetLang("LANG_OPERATION_FAILED"));
                }

            }, owner);
        }

        /// <summary>
        /// Wraps the given body in a transaction with the given name and executes it in
        /// Revit and in the Galtenix database.
        /// </summary>
        /// <param name="transactionName">The name of the transaction</param>
        /// <param name="body">The body that is wrapped in the transaction, this is the actual
        /// implementation</param>
        /// <param name="data">The data object used for this command execution</param>
        public static bool ExecuteInTransaction(string transactionName, Action body, IRevitCommandData data)
        {
            return ExecuteInTransaction(transactionName, (transaction) =>
            {
                body();

            }, data);
        }

        /// <summary>
        /// Wraps the given body in a transaction with the given name and executes it in
        /// Revit and in the Galtenix database.
        /// </summary>
        /// <param name="transactionName">The name of the transaction</param>
        /// <param name="body">The body that is wrapped in the transaction, this is the actual
        /// implementation</param>
        /// <param name="data">The data object using for this command execution</param>
        public static bool ExecuteInTransaction(string transactionName, Action<Transaction> body, IRevitCommandData data)
        {
            // Declared outside the inner try so the catch block can inspect and roll back a
            // transaction that was already started.
            Transaction             t       = null;

            try
            {
                // Start the GaltenixDB transaction so that the Revit Transaction is inside this Transaction.
                // This is important so that no OpenPSS window or Galtenix window gets data that is not yet
                // commited to Revit.
                var     dbTransaction   = ProjectBase.CurrentInstance.Connection.BeginTransaction();

                if (dbTransaction == null)
                {
                    // No database transaction means nothing was opened, so returning without a
                    // rollback is consistent.
                    return false;
                }

                try
                {
                    t   = RevitUtils.InitializeTransaction(data.Document);

                    var     status  = t.Start(transactionName);

                    if (status != TransactionStatus.Started)
                    {
                        // The Revit transaction never started, so only the database side needs
                        // undoing.
                        ProjectBase.CurrentInstance.Connection.Rollback();
                        return false;
                    }

                    body(t);

                    // Anything other than Uninitialized or Committed after the body is treated as
                    // a candidate for commit; a body that already committed is an error.
                    switch (t.GetStatus())
                    {
                        case TransactionStatus.Uninitialized:
                        case TransactionStatus.Committed:
                            throw new ApplicationException("Attempting to commit a transaction that is in an invalid state.");

                        default:
                            // The body may have rolled back the transaction (error preprocessor)
                            if (t.GetStatus() == TransactionStatus.RolledBack || t.Commit() != TransactionStatus.Committed)
                            {
                                // The database rollback happens before the Revit rollback, so both
                                // sides end unchanged whichever one failed.
                                ProjectBase.CurrentInstance.Connection.Rollback();

                                // A commit that failed can leave the transaction pending; rolling
                                // back an already rolled back one is avoided.
                                if (t.GetStatus() != TransactionStatus.RolledBack)
                                {
                                    // If the commit failed then the transaction might not be rolled back.
                                    t.RollBack();
                                }

                                return false;
                            }

                            break;
                    }
                }
                catch (Exception)
                {
                    // t stays null if InitializeTransaction threw, so there is no Revit
                    // transaction to clean up.
                    if (t != null)
                    {
                        // Only transactions still open are rolled back; final states are left
                        // alone to avoid calling RollBack on them.
                        switch (t.GetStatus())
                        {
                            case TransactionStatus.Uninitialized:
                            case TransactionStatus.Committed:
                            case TransactionStatus.RolledBack:
                                break;

                            default:
                                t.RollBack();
                                break;
                        }
                    }

                    // Rethrown so the outer catch also rolls back the database transaction.
                    throw;
                }

                // The database commit comes last, after Revit has committed, so the database never
                // holds changes Revit rejected; its result becomes the method's result.
                return ProjectBase.CurrentInstance.Connection.Commit();
            }
            catch (Exception)
            {
                // Catches errors from BeginTransaction as well as the rethrow above, so the
                // database rollback may run without an open transaction.
                ProjectBase.CurrentInstance.Connection.Rollback();

                throw;
            }
        }
    }
}
