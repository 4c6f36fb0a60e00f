using System.Windows;
using JetBrains.Annotations;
using Microsoft.Xaml.Behaviors;

namespace Frontend.WPF.DragAndDrop
{
    /// <summary>
    /// A base class for drop behaviors that implicitly convert the DataContexts to a defined interface.
    /// </summary>
    /// <typeparam name="TViewModelInterface">The interface to convert the ViewModel to.</typeparam>
    /// <seealso cref="DropBehaviorBase" />
    public abstract class DropBehaviorBase<TViewModelInterface> : DropBehaviorBase
        where TViewModelInterface : class 
    {
        /// <summary>
        /// Subscribes only to DataContextChanged, so drag and drop events are attached again each
        /// time the DataContext changes and can be enabled or disabled by the new type.
        /// </summary>
        protected override void AssociatedObject_OnAttached()
        {
            AssociatedObject.DataContextChanged += AssociatedObject_DataContextChanged;
        }

        /// <summary>
        /// Drag and drop is enabled only while the DataContext implements TViewModelInterface; any
        /// other DataContext, including null, disables it.
        /// </summary>
        protected override bool EnableDragDrop()
        {
            return AssociatedObject.DataContext is TViewModelInterface;
        }

        [UsedImplicitly]
        private void AssociatedObject_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            AttachDragDropEvents();
        }
    }
}
