/*
 * Lets an ItemsControl accept GaltenixDrag payloads and hand them to its IDroppableCollection view
 * model, with a line drawn above or below the item under the cursor. DragEnter asks the view model
 * whether the payload may be dropped and creates the adorner manager on first use. DragOver then
 * sets the cursor effect and moves the insertion line, and Drop works out the target item or group
 * and calls Drop. The canDrop flag carries the DragEnter decision to the later events and is reset
 * on leave and on drop.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Microsoft.Xaml.Behaviors;

namespace Frontend.WPF.DragAndDrop
{
    /// <summary>
    /// Behavior that enables the re-ordering of a ListBox.
    /// </summary>
    public class ListBoxDropBehavior : Behavior<ItemsControl>
    {
        #region private members

        /// <summary>
        /// Created on the first DragEnter from the control's adorner layer, then reused for later
        /// drags.
        /// </summary>
        private ListBoxAdornerManager insertAdornerManager;
        /// <summary>
        /// Set only in DragEnter; while it is false, DragOver draws no line and Drop passes nothing
        /// to the view model.
        /// </summary>
        private bool canDrop;

        #endregion

        #region protected methods

        protected override void OnAttached()
        {
            base.OnAttached();
            // Behavior is attached to ListBox, which should also have the drop ability (d'uh)

            AssociatedObject.AllowDrop = true;

            // Every handler marks its event as handled, so the events do not travel further up the
            // tree.
            AssociatedObject.DragEnter += AssociatedObjectDragEnter;
            AssociatedObject.DragOver += AssociatedObjectDragOver;
            AssociatedObject.DragLeave += AssociatedObjectDragLeave;
            AssociatedObject.Drop += AssociatedObjectDrop;
        }

        #endregion

        #region private method

        private void AssociatedObjectDrop(object sender, DragEventArgs e)
        {
            if (canDrop)
            {
                if (e.Data.GetDataPresent(typeof(GaltenixDrag)))
                {
                    var itemsControl = sender as ItemsControl;
                    var position = e.GetPosition(itemsControl);
                    var uiElement = UIHelper.GetUIElement(itemsControl, position);

                    object dropTarget = null;

                    // Over a group header, the target is the group's Name, read dynamically after
                    // the group type is matched by its type name; over an item, the target is the
                    // item's DataContext; anywhere else it stays null.
                    if (uiElement is GroupItem)
                    {
                        var dataContext = ((GroupItem)uiElement).DataContext;

                        if (dataContext.GetType().Name.Equals("CollectionViewGroupInternal"))
                        {
                            dynamic groupObj = dataContext;
                            dropTarget = groupObj.Name;
                        }
                    }
                    else if ((uiElement != null) && (uiElement is FrameworkElement))
                    {
                        dropTarget = ((FrameworkElement)uiElement).DataContext;
                    }

                    var droppableCollection = AssociatedObject.DataContext as IDroppableCollection;
                    droppableCollection.Drop(e.Data.GetData(typeof(GaltenixDrag)), dropTarget);
                }
            }

            // The line is cleared and canDrop is reset whether or not anything was dropped, so the
            // next drag starts again from DragEnter.
            insertAdornerManager?.Clear();

            canDrop = false;
            e.Handled = true;
        }

        private void AssociatedObjectDragLeave(object sender, DragEventArgs e)
        {
            // Leaving the control drops the earlier decision, so re-entering asks the view model
            // again.
            insertAdornerManager?.Clear();
            canDrop = false;
            e.Handled = true;
        }

        private void AssociatedObjectDragOver(object sender, DragEventArgs e)
        {
            if (canDrop)
            {
                if (e.Data.GetDataPresent(typeof(GaltenixDrag)))
                {
                    // The effect is Move while canDrop holds and None otherwise, which changes the
                    // cursor.
                    SetDragDropEffects(e);

                    if (insertAdornerManager != null)
                    {
                        var itemsControl = sender as ItemsControl;

                        if (itemsControl != null)
                        {
                            var position = e.GetPosition(itemsControl);
                            var uiElement = UIHelper.GetUIElement(itemsControl, position);

                            if (uiElement != null)
                            {
                                var relativePosition = e.GetPosition(uiElement);
                                // For example, with an item 40 pixels high and the cursor at Y 15,
                                // the point is in the upper half and the line goes above the item;
                                // at Y 25 it goes below.
                                var isAboveElement = UIHelper.IsPositionAboveElement(uiElement, relativePosition);
                                insertAdornerManager.Update(uiElement, isAboveElement);
                            }
                        }
                    }
                }
            }

            // Mark the event as handled, so TreeViewItem's DragOver event 
            // doesn't get triggered. 
            e.Handled = true;
        }

        [SuppressMessage("ReSharper", "PossibleInvalidCastExceptionInForeachLoop")]
        private void AssociatedObjectDragEnter(object sender, DragEventArgs e)
        {
            var viewModel = AssociatedObject.DataContext as IDroppable;

            if (viewModel != null)
            {
                var draggedItem = e.Data.GetData(typeof(GaltenixDrag));

                if (viewModel is IDroppableCollection)
                {
                    var collection = (IDroppableCollection)viewModel;
                    // The collection is passed as its own target, so the decision covers the whole
                    // list rather than a single item; a view model that is not a collection leaves
                    // canDrop unchanged.
                    canDrop = collection.CanDrop(draggedItem, collection);
                }
            }

            if (insertAdornerManager == null)
            {
                // The adorner layer is looked up from the control that raised the event.
                var layer = AdornerLayer.GetAdornerLayer(sender as ItemsControl);
                insertAdornerManager = new ListBoxAdornerManager(layer);
            }

            e.Handled = true;
        }

        private void SetDragDropEffects(DragEventArgs e)
        {
            // Change the cursor by changing Drag'n'Drop effects object in the DragEventArgs
            e.Effects = DragDropEffects.None;

            if (canDrop)
            {
                e.Effects = DragDropEffects.Move;
            }
        }
        #endregion
    }
}
