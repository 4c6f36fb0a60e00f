/*
 * Carries a navigation's close flag, the view to show and its info subscriber.
 */
namespace Frontend.WPF.Navigation {
    public class NavigationEventArgs {
        public bool IsCloseRequest { get; set; }
        public System.Windows.FrameworkElement NewNavigationView { get; set; }
        public INavigationInfoSubscriber NewNavigationInfoSubscriber { get; set; }
    }
}
