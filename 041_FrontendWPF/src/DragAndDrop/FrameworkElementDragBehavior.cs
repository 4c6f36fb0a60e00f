using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Frontend.WPF.Behaviors;
using Frontend.WPF.VisualTree;
using JetBrains.Annotations;

namespace Frontend.WPF.DragAndDrop
{
    /// <summary>
    /// Behavior that enables dragging off items like ListViewItems that are inside a FrameworkElement. DataContext must be of type IDraggable.
    /// </summary>
    public class FrameworkElementDragBehavior : BlendBehaviorBase<FrameworkElement>
    {
        /// <summary>
        /// The handler is attached on Loaded and detached on Unloaded, so an element that is
        /// unloaded and later reloaded gets exactly one subscription.
        /// </summary>
        protected override void AssociatedObject_OnLoaded()
        {
            AssociatedObject.MouseMove += AssociatedObjectOnMouseMove;
        }

        protected override void AssociatedObject_OnUnloaded()
        {
            AssociatedObject.MouseMove -= AssociatedObjectOnMouseMove;
        }

        private static bool IsShiftPressed() => Keyboard.Modifiers.HasFlag(ModifierKeys.Shift);

        private static bool IsControlPressed() => Keyboard.Modifiers.HasFlag(ModifierKeys.Control);

        private static bool NoBehaviorAlteringModifierKeysPressed() => !IsControlPressed() && !IsShiftPressed();

        /// <summary>
        /// A window with opacity below 1.0 is treated as sitting behind a faded modal dialog, so no
        /// drag is started from it.
        /// </summary>
        private static bool IsBehaviorReactingWhileParentWindowIsInBackground([NotNull] object sender)
        {
            // Try to find the main window of the application
            var window = VisualLogicTreeHelper.TryFindParent<Window>((DependencyObject) sender);
            // Returns false when no parent Window is found, so elements outside a window can still
            // start a drag.
            if (window != null && window.Opacity < 1.0)
            {
                // The window is busy with a dialog (OVM window fading behind operations modeler)
                return true;
            }

            return false;
        }

        [SuppressMessage("ReSharper", "PossibleInvalidCastExceptionInForeachLoop")]
        private void AssociatedObjectOnMouseMove(object sender, MouseEventArgs mouseEventArgs)
        {
            // Important:
            // All mouse moves, while left button is pressed, trigger this method 
            // This method initiates drag'n'drop, which should not happen if the user does other interactions with the application. 
            // Examples: 
            // * Drag group window scrollbar: Don't initiate drag'n'drop! 
            // * Dragging around objects in 3D graphic (rotating etc.): Don't initiate drag'n'drop!

            // Only initiate drag'n'drop if...
            if (mouseEventArgs.LeftButton != MouseButtonState.Pressed || !NoBehaviorAlteringModifierKeysPressed())
            {
                return;
            }

            // Drags start only when the mouse is over a ListViewItem, so presses on scrollbars or
            // other parts of the element do not start one.
            if (VisualLogicTreeHelper.TryFindParent<ListViewItem>(mouseEventArgs.OriginalSource as DependencyObject) ==
                null)
            {
                return;
            }

            // The data object is only filled after every check passes, so an early return discards
            // it.
            var dataObject = new DataObject();

            // Set drag source to IDraggable.DragSource, if any
            var dragSource = GetDragSource();
            // No drag starts when the DataContext is not draggable, has no selection, or reports
            // that it cannot be dragged.
            if (dragSource == null)
            {
                return;
            }

            if (IsBehaviorReactingWhileParentWindowIsInBackground(sender))
            {
                return;
            }

            // Stores the payload under the GaltenixDrag type key; the drop behaviors read it back
            // with this same key.
            dataObject.SetData(typeof(GaltenixDrag), dragSource);
            // DoDragDrop blocks until the drop finishes or is cancelled. NullReferenceException
            // and COMException raised during it are swallowed, which ends the drag silently.
            try
            {
                // This method performs the actual drag'n'drop operation
                DragDrop.DoDragDrop(AssociatedObject, dataObject, DragDropEffects.Move);
            }
            catch (Exception exception) when (exception is NullReferenceException || exception is COMException)
            {
                // This catch clause was added to solve bug LSD:27548.
                return;
            }
        }

        /// <summary>
        /// A collection is asked first, and only when it has a selection and allows dragging. A
        /// DataContext that is both a collection and an item falls back to the item path when the
        /// collection check fails.
        /// </summary>
        private object GetDragSource()
        {
            if (!(AssociatedObject.DataContext is IDraggable elementToDrag))
            {
                return null;
            }

            if (elementToDrag is IDraggableCollection s && s.HasSelection && s.CanDrag)
            {
                return s.DragSource;
            }

            if (elementToDrag is IDraggableItem di)
            {
                return GetDragSourceFromDraggableItem(di);
            }

            return null;
        }

        private object GetDragSourceFromDraggableItem(IDraggableItem draggableItem)
        {
            if (!draggableItem.CanDrag)
            {
                return null;
            }

            return draggableItem.DragSource;
        }
    }
}
