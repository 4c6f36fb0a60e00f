/*
 * Holds the current perspective, starting at Undefined, and fires PerspectiveChanged with the new
 * value only when the setter receives a different one.
 */
using Infrastructure.Framework.Execution;
using Infrastructure.Notification;

namespace Desktop.Common.Perspective
{
    [Singleton]
    public class PerspectiveManager : IPerspectiveManager
    {
        private PerspectiveTypes currentPerspective;

        public PerspectiveManager()
        {
            currentPerspective = PerspectiveTypes.Undefined;
            PerspectiveChanged = new WeakEvent<PerspectiveTypes>();
        }

        public WeakEvent<PerspectiveTypes> PerspectiveChanged { get; set; }
        public PerspectiveTypes CurrentPerspective
        {
            get { return currentPerspective; }
            set
            {
                if (currentPerspective == value)
                {
                    return;
                }
                currentPerspective = value;
                // The null-conditional call is needed because PerspectiveChanged has a public
                // setter and may have been set to null.
                PerspectiveChanged?.Fire(value);
            }
        }
    }
}
