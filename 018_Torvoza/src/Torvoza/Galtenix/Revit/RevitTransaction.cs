/*
 * Starts a Revit transaction when constructed and, on Dispose, rolls it back unless Commit already
 * ran, so a using block that throws or exits early discards its changes. Commit calls
 * RevitUtils.CommitWithChecks only on the first call, and later calls skip it and report
 * Committed.
 */
using System;
using Autodesk.Revit.DB;
using Infrastructure;

//    ReSharper disable once CheckNamespace
namespace Torvoza.Galtenix.Revit {
    internal sealed class RevitTransaction : IDisposable {
        private readonly Transaction revTrans;
        private bool isCommitted;
        private readonly Document doc;


        public RevitTransaction( Document doc, Transaction revTrans ) {
            this.doc = doc;
            this.revTrans = revTrans;
            // A transaction that fails to start throws here, so no instance exists without a
            // started transaction.
            if (this.revTrans.Start() != TransactionStatus.Started) {
                throw new GaltenixException(
                    Language.Language.GetLang("LANG_UNABLE_TO_CREATE_A_TRANSACTION_IN_REVIT_ABORTING"));
            }
        }

        public TransactionStatus Commit() {
            if (!isCommitted) {
                TransactionStatus status = RevitUtils.CommitWithChecks(revTrans, doc);
                isCommitted = true;
                return status;
            }
            return TransactionStatus.Committed;
        }

        #region IDisposable Members

        public void Dispose() {
            if (!isCommitted) {
                revTrans.RollBack();
                isCommitted = true;
            }
            revTrans.Dispose();
        }

        #endregion
    }
}
