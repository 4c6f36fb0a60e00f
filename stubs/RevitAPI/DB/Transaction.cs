// Stand-in for Autodesk's RevitAPI (Revit is a host program that can't be had here):
// transactions over the in-memory document. Rolling back removes elements the transaction added
// and restores the ones it deleted; parameter values set inside it are not restored.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB {
    public class Transaction : IDisposable {
        internal readonly List<Element> Added = new List<Element>();
        internal readonly List<Element> Deleted = new List<Element>();
        internal readonly List<Tuple<ElementId, ElementId>> Modified = new List<Tuple<ElementId, ElementId>>();
        private TransactionStatus status = TransactionStatus.Uninitialized;

        public Transaction(Document document) : this(document, null) { }

        public Transaction(Document document, string name) {
            Document = document;
            Name = name;
        }

        public Document Document { get; private set; }
        public string Name { get; private set; }

        /// <summary>
        /// A missing or empty name is accepted here, but Revit refuses to start a transaction that
        /// has no name.
        /// </summary>
        public TransactionStatus Start() {
            if (Document.OpenTransaction != null)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("A transaction is already open.");
            Document.OpenTransaction = this;
            return status = TransactionStatus.Started;
        }

        public TransactionStatus Start(string name) {
            Name = name;
            return Start();
        }

        public TransactionStatus Commit() {
            CheckStarted();
            UpdaterRegistry.Run(Document, this);
            Document.OpenTransaction = null;
            return status = TransactionStatus.Committed;
        }

        public TransactionStatus RollBack() {
            CheckStarted();
            Document.OpenTransaction = null;
            foreach (var e in Added)
                Document.Forget(e);
            foreach (var e in Deleted)
                Document.Restore(e);
            return status = TransactionStatus.RolledBack;
        }

        public TransactionStatus GetStatus() { return status; }
        public bool HasStarted() { return status != TransactionStatus.Uninitialized; }

        public FailureHandlingOptions GetFailureHandlingOptions() { return new FailureHandlingOptions(); }
        /// <summary>
        /// The options are discarded, and GetFailureHandlingOptions always returns fresh defaults;
        /// Revit keeps them and applies them when the transaction commits or rolls back.
        /// </summary>
        public void SetFailureHandlingOptions(FailureHandlingOptions options) { }

        private void CheckStarted() {
            if (status != TransactionStatus.Started)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction has not been started.");
        }

        public void Dispose() {
            if (status == TransactionStatus.Started)
                RollBack();
        }
    }

    public partial class FailureHandlingOptions {
    }
}
