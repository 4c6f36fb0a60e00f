using System;

namespace Frontend.WPF.Navigation
{
    /// <summary>
    /// Interface for a navigation service.
    /// </summary>
    public interface INavigationManager
    {
        /// <summary>
        /// An event occuring when the current view is leaving, e.g. navigating away. Use for cleanup, dialog questions, canceling/warning       
        /// </summary>
        event Action<NavigationEventArgs> NavigatingAway;

        /// <summary>
        /// Closes the current navigation container, but only if it is closable.
        /// </summary>
        void CloseNavigation();
    }
}
