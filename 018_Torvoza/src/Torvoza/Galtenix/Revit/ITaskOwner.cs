/*
 * Lets an owner mark a task as executing with a message, and as finished.
 */
namespace Torvoza.Galtenix.Revit
{
    public interface ITaskOwner
    {
        void SetTastExecuting(string message);
        void SetTaskFinished();
    }
}
