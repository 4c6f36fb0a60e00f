/*
 * Navigation handler for TextBlocks: registering attaches a left-button-up handler that calls
 * OnEventFired with the target view type, and unregistering detaches the stored handler.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Frontend.WPF.Navigation {
    public class TextBlockClickNavigationHandler : ControlNavigationHandler {

        MouseButtonEventHandler eventHandler;
        public override bool CanSupportControl(DependencyObject control) {
            return control is TextBlock;
        }

        /// <summary>
        /// Removes whatever delegate the field holds at the time of the call, which is the
        /// handler registered most recently.
        /// </summary>
        public override void UnregisterNavigation(DependencyObject invoker) {
            var textblock = invoker as TextBlock;
            // Does nothing if the invoker is not a TextBlock or nothing has been registered yet.
            if (textblock != null && eventHandler != null)
                textblock.MouseLeftButtonUp -= eventHandler;
        }

        protected override void HandleNavigationInternal(DependencyObject invoker, Type viewType) {
            var textblock = invoker as TextBlock;
            if (textblock != null) {
                // The lambda captures viewType, so each click navigates to the type given at
                // registration; invokers that are not TextBlocks get no handler.
                eventHandler = (s, e) => OnEventFired(viewType);
                textblock.MouseLeftButtonUp += eventHandler;
            }
        }
    }
}
