namespace Frontend.WPF.Navigation
{
    /// <summary>
    /// Provides a basic implementation of navigation manager
    /// </summary>
    public interface INavigationManagerProvider
    {
        /// <summary>
        /// Navigation Manager 
        /// </summary>
        INavigationManager NavigationManager { get; set; }
    }
}
