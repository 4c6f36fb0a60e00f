/*
 * Hooks button clicks to navigation. When an invoker is a ButtonBase, its Click event gets a
 * handler that passes the registered view type to OnEventFired. Unregistering detaches the handler
 * that was stored last.
 */
namespace Frontend.WPF.Navigation
{
    using System;
    using System.Windows;
    using System.Windows.Controls.Primitives;

    public class ButtonNavigationHandler : ControlNavigationHandler
    {
        /// <summary>
        /// Holds only the most recently attached handler, so each registration overwrites it.
        /// </summary>
        private RoutedEventHandler buttonOnClick;

        public override bool CanSupportControl(DependencyObject control)
        {
            return control is ButtonBase;
        }

        public override void UnregisterNavigation(DependencyObject invoker)
        {
            if (invoker is ButtonBase buttonBase && this.buttonOnClick != null)
            {
                buttonBase.Click -= this.buttonOnClick;
            }
        }

        protected override void HandleNavigationInternal(DependencyObject invoker, Type viewType)
        {
            if (invoker is ButtonBase buttonBase)
            {
                // The lambda captures viewType, so a later click reports the type given at
                // registration.
                this.buttonOnClick = (s,e) => this.OnEventFired(viewType);
                buttonBase.Click += this.buttonOnClick;
            }
        }
    }
}
