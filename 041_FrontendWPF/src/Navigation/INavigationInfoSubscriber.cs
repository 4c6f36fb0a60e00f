namespace Frontend.WPF.Navigation
{
    /// <summary>
    /// Interface for objects that need to be informed when the navigation location is changed.
    /// When uses implementing this interface, each time a navigation will occur.
    /// </summary>
    public interface INavigationInfoSubscriber
    {
        /// <summary>
        /// The manager is passed in so a subscriber can react to or close the current navigation
        /// without holding its own reference.
        /// </summary>
        void OnNavigationChanged(INavigationManager navigationManager, object navigationParameter);
    }
}
