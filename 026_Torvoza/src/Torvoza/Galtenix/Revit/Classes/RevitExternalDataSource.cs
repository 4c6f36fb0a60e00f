/*
 * Wraps one Revit document's transactions behind IExternalDataSource, holding only the transaction
 * from the most recent BeginTransaction. Rollback and Commit act on that transaction, so
 * BeginTransaction must be called first. Commit reports true only for the Committed status, and
 * Regenerate passes straight to the document.
 */
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Revit.RevitServices;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class RevitExternalDataSource : IExternalDataSource
    {
        private readonly Document doc;
        private Transaction currentTransaction;

        public RevitExternalDataSource(Document document)
        {
            this.doc = document;
        }

        public void BeginTransaction(string name)
        {
            currentTransaction = RevitUtils.InitializeTransaction(this.doc);
            currentTransaction.Start(name);
        }

        public void Rollback()
        {
            currentTransaction.RollBack();
        }

        public bool Commit()
        {
            var status = currentTransaction.Commit();
            return (status == TransactionStatus.Committed);
        }

        public void Regenerate()
        {
            doc.Regenerate();
        }
    }
}
