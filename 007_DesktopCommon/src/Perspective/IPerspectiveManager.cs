using Infrastructure.Notification;

namespace Desktop.Common.Perspective
{
    /// <summary>
    /// The perspective the user works in; PerspectiveChanged fires on each change.
    /// </summary>
    public interface IPerspectiveManager
    {
        WeakEvent<PerspectiveTypes> PerspectiveChanged { get; set; }

        PerspectiveTypes CurrentPerspective { get; set; }
    }
}
