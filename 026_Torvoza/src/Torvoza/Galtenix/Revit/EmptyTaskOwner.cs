/*
 * A stateless ITaskOwner exposed as one shared instance, whose task start and finish calls do
 * nothing; the private constructor blocks other instances.
 */
namespace Torvoza.Galtenix.Revit
{
    internal sealed class EmptyTaskOwner : ITaskOwner
    {
        public static readonly EmptyTaskOwner Instance = new EmptyTaskOwner();

        private EmptyTaskOwner()
        {
        }

        public void SetTaskExecuting(string message)
        {
        }

        public void SetTaskFinished()
        {
        }
    }
}
