namespace Torvoza.Galtenix.Revit
{
	/// <summary>
	/// Declares minimal interface for an entity which started some piece of work to notify about its status
	/// </summary>
	public interface ITaskOwner
	{
		/// <summary>
		/// Task has been started.
		/// </summary>
		void SetTastExecuting(string message);

		/// <summary>
		/// Task has been finished.
		/// </summary>
		void SetTaskFinished();
	}
}
