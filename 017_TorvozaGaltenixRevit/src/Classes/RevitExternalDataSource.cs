/*
 * Exposes one Revit transaction at a time over a document. BeginTransaction creates and starts it,
 * and Rollback or Commit then act on that same transaction, so each must follow a
 * BeginTransaction.
 */
using Autodesk.Revit.DB;

namespace Torvoza.Galtenix.Revit.Classes
{
	class RevitExternalDataSource : IExternalDataSource
	{
	    private readonly Document _doc;
        /// <summary>
        /// Replaced on every BeginTransaction call.
        /// </summary>
        private Transaction _currentTransaction;

        #region Constructos
        public RevitExternalDataSource(Document document)
        {
            _doc = document;
        }
        #endregion

        public void BeginTransaction(string name)
        {
            _currentTransaction = RevitUtils.InitializeTransaction(_doc, null);
            _currentTransaction.Start(name);
        }
        
        public void Rollback()
        {
	        _currentTransaction.RollBack();
        }

        public bool Commit()
        {
            var currentTransactionStatus = _currentTransaction.Commit();
			// True only when Revit reports the status Committed.
			return currentTransactionStatus == TransactionStatus.Committed;
        }

		public void Regenerate()
		{
			_doc.Regenerate();
		}
	}
}
