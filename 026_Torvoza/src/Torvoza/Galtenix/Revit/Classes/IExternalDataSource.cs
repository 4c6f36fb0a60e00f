namespace Torvoza.Galtenix.Revit.Classes
{
	/// <summary>
	/// Represents data source that governs external transaction to be used in a given Revit instance.
	/// 
	///	This is a dedicated data source that can operate
	/// in scenarios where user created temporary throw-away instances
	/// whose data must not persist in Revit.
	/// </summary>
    public interface IExternalDataSource
    {
		/// <summary>
		/// Groups changes to the model. Each transaction should end with Commit or Rollback.
		/// </summary>
		void BeginTransaction(string name);
        void Rollback();
        /// <summary>
        /// Returns whether the commit succeeded.
        /// </summary>
        bool Commit();
        /// <summary>
        /// Regenerates the model so that pending changes take effect.
        /// </summary>
        void Regenerate();
    }
}
