/*
 * Implements ITaskOwner with methods that do nothing, shared through a single static Instance.
 */
namespace Torvoza.Galtenix.Revit
{
    public class EmptyTaskOwner : ITaskOwner
    {
        public static readonly EmptyTaskOwner Instance = new EmptyTaskOwner();

        public void SetTastExecuting(string message)
        {}

        public void SetTaskFinished()
        {}
    }
}
