/*
 * Abstract WPF behavior that turns its associated FrameworkElement into a drop target and forwards
 * its drag events to four subclass hooks. Handlers are hooked when the behavior attaches and again
 * on Loaded, and isEventsAttached keeps that second call from subscribing twice. Unloaded unhooks
 * them and restores the element's original AllowDrop. Subclasses set CanDrop inside their hooks,
 * and that flag then decides whether Drop and DragLeave reach the subclass and whether the cursor
 * shows DropEffect or None.
 */
using System;
using System.Windows;
using Frontend.WPF.Behaviors;

namespace Frontend.WPF.DragAndDrop
{
    public abstract class DropBehaviorBase : BlendBehaviorBase<FrameworkElement>
    {
        /// <summary>
        /// AllowDrop value the element had before attaching; Detach puts it back.
        /// </summary>
        private Boolean initialAllowDrop;
        private Boolean isEventsAttached;

        protected Boolean CanDrop { get; set; }

        protected Boolean IsEventsAttached
        {
            get { return this.isEventsAttached; }
        }

        /// <summary>
        /// Effect reported while CanDrop is true. It is Link unless a subclass changes it.
        /// </summary>
        protected DragDropEffects DropEffect { get; set; } = DragDropEffects.Link;

        protected override void AssociatedObject_OnAttached()
        {
            AttachDragDropEvents();
        }

        protected override void AssociatedObject_OnLoaded()
        {
            AttachDragDropEvents();
        }

        protected override void AssociatedObject_OnUnloaded()
        {
            DetachDragDropEvents();
        }

        protected abstract Boolean OnDragEnter(Object sender, DragEventArgs e);
        protected abstract Boolean OnDrop(Object sender, DragEventArgs e);
        protected abstract Boolean OnDragOver(Object sender, DragEventArgs e);
        protected abstract Boolean OnLeave(Object sender, DragEventArgs e);

        /// <summary>
        /// Subclasses can return false to keep the element from ever becoming a drop target.
        /// </summary>
        protected virtual Boolean EnableDragDrop()
        {
            return true;
        }

        protected void AttachDragDropEvents()
        {
            // The guard lets both OnAttached and OnLoaded call this without doubling the handlers
            // or overwriting the saved AllowDrop with the true set below.
            if (!this.isEventsAttached && EnableDragDrop())
            {
                isEventsAttached = true;
                initialAllowDrop = base.AssociatedObject.AllowDrop;
                base.AssociatedObject.AllowDrop = true;

                base.AssociatedObject.DragEnter += AssociatedObjectDragEnter;
                base.AssociatedObject.DragOver += AssociatedObjectDragOver;
                base.AssociatedObject.DragLeave += AssociatedObjectDragLeave;
                base.AssociatedObject.Drop += AssociatedObjectDrop;
            }
        }

        protected void DetachDragDropEvents()
        {
            // Clearing the flag lets a later Loaded hook the handlers up again.
            this.isEventsAttached = false;
            base.AssociatedObject.AllowDrop = initialAllowDrop;
            base.AssociatedObject.DragEnter -= AssociatedObjectDragEnter;
            base.AssociatedObject.DragOver -= AssociatedObjectDragOver;
            base.AssociatedObject.DragLeave -= AssociatedObjectDragLeave;
            base.AssociatedObject.Drop -= AssociatedObjectDrop;
        }

        private void AssociatedObjectDragEnter(Object sender, DragEventArgs e)
        {
            // The hook's return value marks the event handled. Effects are set only when it is
            // handled; otherwise WPF's own effects stay in place.
            e.Handled = OnDragEnter(sender, e);
            if (e.Handled)
            {
                SetDragDropEffects(e);
            }
        }

        private void AssociatedObjectDrop(Object sender, DragEventArgs e)
        {
            // CanDrop must have been set during enter or over, otherwise the drop is not forwarded
            // and stays unhandled.
            if (CanDrop)
            {
                e.Handled = OnDrop(sender, e);
            }
        }

        private void AssociatedObjectDragLeave(Object sender, DragEventArgs e)
        {
            if (CanDrop)
            {
                e.Handled = OnLeave(sender, e);
                // Reset so that the next drag starts from false until a hook sets it again.
                CanDrop = false;
            }
        }

        private void AssociatedObjectDragOver(Object sender, DragEventArgs e)
        {
            e.Handled = OnDragOver(sender, e);
            if (e.Handled)
            {
                SetDragDropEffects(e);
            }
        }

        private void SetDragDropEffects(DragEventArgs e)
        {
            if (CanDrop)
            {
                e.Effects = this.DropEffect;
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
        }
    }
}
