/*
 * Wraps a Revit transaction that starts when the object is constructed and then either commits
 * once or rolls back when disposed. The isCommitted flag is shared by Commit and Dispose, so the
 * transaction is finished exactly one way.
 */
using System;
using Autodesk.Revit.DB;
using Infrastructure;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Revit {

    internal sealed class RevitTransaction : IDisposable {

        private readonly Transaction revTrans;
        private bool isCommitted;
        private readonly Document doc;

        public RevitTransaction(Document doc, Transaction revTrans) {
            this.doc = doc;
            this.revTrans = revTrans;
            // If the start fails, the constructor throws, so no wrapper exists to roll back or
            // dispose revTrans.
            if (this.revTrans.Start() != TransactionStatus.Started) {
                throw new GaltenixException(Language.Language.GetLang("LANG_UNABLE_TO_CREATE_A_TRANSACTION_IN_REVIT_ABORTING"));
            }
        }

        public TransactionStatus Commit() {
            if (!isCommitted) {
                TransactionStatus result = RevitUtils.CommitWithChecks(revTrans, doc);
                // The flag is set whatever the commit result, so Dispose will not roll back
                // afterwards.
                isCommitted = true;
                return result;
            }
            // Later calls skip the commit and report Committed.
            return TransactionStatus.Committed;
        }

        public void Dispose() {
            if (!isCommitted) {
                // This rolls back only if Commit was never called.
                revTrans.RollBack();
                isCommitted = true;
            }

            revTrans.Dispose();
        }
    }
}
