using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Frontend.Infrastructure;
using Languages;

namespace Torvoza.Galtenix.Revit.RevitServices
{
	using Language = Languages.Language;
	/// <summary>
	/// Scopes a Revit <see cref="Transaction" /> as an <see cref="IDisposable" />.
	/// Exiting the scope without committing results in an automatic rollback of the transaction.
	/// </summary>
    internal sealed class RevitTransaction : IDisposable
    {
        private readonly Document doc;

        public RevitTransaction(Document doc, Transaction transaction) {
            this.doc = doc;
            Transaction = transaction;

            // start now, so that no other model manipulations exist before the transaction starts
            if (Transaction.Start() != TransactionStatus.Started) {
                throw new GaltenixException(Language.GetLang("LANG_UNABLE_TO_CREATE_A_TRANSACTION_IN_REVIT_ABORTING"));
            }
        }

        public RevitTransaction(Document doc, string name) : this(doc, new Transaction(doc, name)) { }

        public Transaction Transaction { get; }

        /// <summary>
        /// Confirm any changes made during the transaction so that these can no longer be undone.
        /// </summary>
        /// <returns>The transaction status following successful commitment.</returns>
        public TransactionStatus Commit() {
            // An already committed or rolled-back transaction is reported as committed and not
            // committed again.
            if (Transaction.GetStatus() != TransactionStatus.Started) {
                return TransactionStatus.Committed;
            }

            var result = RevitUtils.CommitWithChecks(Transaction, doc);
            return result;
        }

        public void Dispose() {
            // Rolling back before disposing is what makes leaving the scope without Commit undo
            // the changes; after a commit the status is no longer Started and nothing is undone.
            RollBack();
            Transaction.Dispose();
        }

        /// <summary>
        /// Undo any changes made during the transaction.
        /// </summary>
        public void RollBack() {
            // RollBack may be called more than once and after Commit; only a started transaction
            // is rolled back.
            if (Transaction.GetStatus() == TransactionStatus.Started) {
                Transaction.RollBack();
            }
        }
    }
}
