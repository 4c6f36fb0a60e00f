/*
 * Runs work so that a Revit document transaction and a project connection transaction succeed or
 * fail together. The overloads that take an owner queue the work as a one-time plugin task, build
 * command data from the active document when it runs, then call the synchronous overload that
 * returns a result. That overload opens the connection transaction first, starts the named Revit
 * transaction, runs the body, and commits Revit before the connection. A failure or rejected
 * commit rolls back both.
 */
using System;
using Autodesk.Revit;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Revit.Classes;
using PGK.Extensions;

namespace Torvoza.Galtenix.Revit.ViewModel
{
  public static class RevitTaskExecutor
  {
    public static void ExecuteInTransaction(string transactionName, Action<IRevitCommandData> body, ITaskOwner owner)
    {
      ExecuteInTransaction(transactionName, (data, transaction) => body(data), owner);
    }

    /// <summary>
    /// Returns at once, so the caller never sees the queued run's true or false result.
    /// </summary>
    public static void ExecuteInTransaction(string transactionName, Action<IRevitCommandData, Transaction> body, ITaskOwner owner)
    {
      GaltenixRevitPlugin.EnqueueOneTimeTask(ui =>
      {
        var data = new RevitIdelingCommandData(ui.ActiveUIDocument.Document);
        ExecuteInTransaction(transactionName, transaction => body(data, transaction), data);
      }, owner, shortDescription: "Waiting for Revit...\nMove the mouse or select something if this hangs");
    }

    public static bool ExecuteInTransaction(string transactionName, Action body, IRevitCommandData data)
    {
      return ExecuteInTransaction(transactionName, transaction => body(), data);
    }

    public static bool ExecuteInTransaction(string transactionName, Action<Transaction> body, IRevitCommandData data)
    {
      try
      {
        // Opening the connection first means that if it refuses, no Revit transaction has been
        // started and nothing needs undoing.
        if (!CSProject.CurrentInstance.Connection.BeginTransaction())
        {
          return false;
        }
        Transaction transaction = null;
        try
        {
          transaction = RevitUtils.InitializeTransaction(data.Document, null);
          if (transaction.Start(transactionName) != TransactionStatus.Started)
          {
            CSProject.CurrentInstance.Connection.Rollback();
            return false;
          }
          body(transaction);
          var status = transaction.GetStatus();
          // The body gets the transaction and may end it itself. A commit or uninitialized state
          // throws, and the outer catch rolls back the connection. A body rollback is handled by
          // the check below.
          if (status == TransactionStatus.Uninitialized || status == TransactionStatus.Committed)
          {
            throw new ApplicationException("Attempting to commit a transaction that is in an invalid state.");
          }
          // Short-circuits, so Commit is never called on a transaction the body already rolled
          // back.
          if (transaction.GetStatus() == TransactionStatus.RolledBack ||
              transaction.Commit() != TransactionStatus.Committed)
          {
            CSProject.CurrentInstance.Connection.Rollback();
            if (transaction.GetStatus() != TransactionStatus.RolledBack)
            {
              transaction.RollBack();
            }
            return false;
          }
        }
        catch (Exception)
        {
          // Only a transaction that is still open is rolled back. The rethrow then reaches the
          // outer catch, which rolls back the connection.
          if (transaction != null)
          {
            var transactionStatus = transaction.GetStatus();
            if (transactionStatus != TransactionStatus.Uninitialized
              && transactionStatus != TransactionStatus.Committed
              && transactionStatus != TransactionStatus.RolledBack)
            {
              transaction.RollBack();
            }
          }
          throw;
        }
        // The connection commits only after the Revit commit succeeded, and its result becomes the
        // return value.
        return CSProject.CurrentInstance.Connection.Commit();
      }
      catch (Exception)
      {
        CSProject.CurrentInstance.Connection.Rollback();
        throw;
      }
    }
  }
}
