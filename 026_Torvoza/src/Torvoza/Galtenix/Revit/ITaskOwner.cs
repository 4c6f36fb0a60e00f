/*
 * Receives the start of a task with a message, and its finish.
 */
namespace Torvoza.Galtenix.Revit
{
	public interface ITaskOwner
	{
		void SetTaskExecuting(string message);
		void SetTaskFinished();
	}
}
