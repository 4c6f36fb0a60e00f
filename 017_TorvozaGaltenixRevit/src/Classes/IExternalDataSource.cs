namespace Torvoza.Galtenix.Revit.Classes
{
	/// <summary>
	/// Declares interface for an external entity, transactions of which are to be controlled by other entities
	/// </summary>
	public interface IExternalDataSource
	{
		/// <summary>
		/// Start a new transaction, may be a child one
		/// </summary>
		/// <param name="name">Name of the transaction </param>
		void BeginTransaction(string name);

		/// <summary>
		/// Roll the transaction back and continue the work as if it hasn't spent any actions. 
		/// All the data changed since the transaction has been launched is restored to it's initial condition.
		/// Should only be called once for a transaction by its owner.
		/// </summary>
		void Rollback();

		/// <summary>
		/// Commit a launched transaction so all the changes on data source will be applied. Should only be called once for a transaction run by its owner.
		/// </summary>
		/// <returns>True if changes were commited successfully. Check FailureMessages in such case;
		/// false if there were no changes, as the data will remain the same or no transaction is running.</returns>
		bool Commit();

		/// <summary>
		/// Sets the entity to the state it was just before calling Commit or Rollback, disregarding any manually operated changes.
		/// </summary>
		/// <remarks>
		/// Be aware that no validation of the data source will be performed and all the error messages will be lost
		/// </remarks>
		void Regenerate();
	}
}
