namespace Torvoza.Galtenix.Revit
{
    using Frontend.Infrastructure;

    /// <summary>
    /// A task owner that does not do anything.
    /// </summary>
    internal sealed class EmptyTaskOwner : ITaskOwner
    {
        /// <summary>
        /// Private so that Instance is the only object of this type.
        /// </summary>
        private EmptyTaskOwner()
        {
        }

        /// <summary>
        /// The global static instance.
        /// </summary>
        public static readonly EmptyTaskOwner Instance = new EmptyTaskOwner();

        /// <summary>
        /// This method does nothing.
        /// </summary>
        /// <param name="message">The message.</param>
        public void SetTaskExecuting(string message)
        {
        }

        /// <summary>
        /// This method does nothing.
        /// </summary>
        public void SetTaskFinished()
        {
        }
    }
}
