/*
 * Gives derived behaviors four hooks: attach and detach run once around the behavior's life, while
 * load and unload run on each Loaded and Unloaded event of the element, which can fire more than
 * once.
 */
using System.Windows;
using Microsoft.Xaml.Behaviors;

namespace Frontend.WPF.Behaviors
{
    /// <summary>
    /// Base of behaviors that also follow the element's Loaded and Unloaded events. Derived classes
    /// override the AssociatedObject_On* hooks instead of OnAttached/OnDetaching.
    /// </summary>
    public abstract class BlendBehaviorBase<T> : Behavior<T> where T : FrameworkElement
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Loaded += OnAssociatedObjectLoaded;
            AssociatedObject.Unloaded += OnAssociatedObjectUnloaded;
            // The hook runs after the Loaded and Unloaded handlers are subscribed, with
            // AssociatedObject already set.
            AssociatedObject_OnAttached();
        }

        protected override void OnDetaching()
        {
            // The detach hook runs first, while AssociatedObject is still set and the handlers are
            // still attached.
            AssociatedObject_OnDetached();
            AssociatedObject.Loaded -= OnAssociatedObjectLoaded;
            AssociatedObject.Unloaded -= OnAssociatedObjectUnloaded;
            base.OnDetaching();
        }

        protected virtual void AssociatedObject_OnAttached()
        {
        }

        protected virtual void AssociatedObject_OnDetached()
        {
        }

        protected virtual void AssociatedObject_OnLoaded()
        {
        }

        protected virtual void AssociatedObject_OnUnloaded()
        {
        }

        private void OnAssociatedObjectLoaded(object sender, RoutedEventArgs e) => AssociatedObject_OnLoaded();

        private void OnAssociatedObjectUnloaded(object sender, RoutedEventArgs e) => AssociatedObject_OnUnloaded();
    }
}
