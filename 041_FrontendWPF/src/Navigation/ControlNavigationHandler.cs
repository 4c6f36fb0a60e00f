namespace Frontend.WPF.Navigation
{
    using System;
    using System.Windows;

    /// <summary>
    /// Turns an event of a control (a click, for example) into a request to navigate to a view type.
    /// </summary>
    public abstract class ControlNavigationHandler
    {
        /// <summary>
        /// Raised with the view type to navigate to.
        /// </summary>
        public event Action<Type> NavigationRequested;

        public abstract bool CanSupportControl(DependencyObject control);

        public abstract void UnregisterNavigation(DependencyObject invoker);

        /// <summary>
        /// Registers the navigation to viewType on the invoker, if this handler supports that control.
        /// </summary>
        public bool HandleNavigation(DependencyObject invoker, Type viewType)
        {
            if (!CanSupportControl(invoker))
                return false;

            HandleNavigationInternal(invoker, viewType);
            return true;
        }

        protected abstract void HandleNavigationInternal(DependencyObject invoker, Type viewType);

        protected void OnEventFired(Type viewType)
        {
            NavigationRequested?.Invoke(viewType);
        }
    }
}
