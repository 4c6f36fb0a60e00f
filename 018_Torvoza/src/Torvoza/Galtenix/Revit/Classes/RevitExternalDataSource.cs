/*
 * Exposes a Revit document as an external data source that runs one transaction at a time.
 * BeginTransaction creates and starts a transaction and stores it. Rollback and Commit act on that
 * stored transaction, so BeginTransaction must be called first.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Integration.Concepts;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class RevitExternalDataSource : IExternalDataSource
    {
        private readonly Document doc;
        private Transaction currentTransaction;

        public RevitExternalDataSource(Document document)
        {
            doc = document;
        }

        public void BeginTransaction(string name)
        {
            currentTransaction = RevitUtils.InitializeTransaction(doc, null);
            currentTransaction.Start(name);
        }

        public void Rollback()
        {
            currentTransaction.RollBack();
        }

        public bool Commit()
        {
            var status = currentTransaction.Commit();
            // Reports success only when Revit returns Committed; any other status yields false.
            return status == TransactionStatus.Committed;
        }

        public void Regenerate()
        {
            doc.Regenerate();
        }
    }
}
