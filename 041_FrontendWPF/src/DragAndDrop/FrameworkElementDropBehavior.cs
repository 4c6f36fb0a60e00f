using System;
using System.Windows;
using System.Windows.Controls;

namespace Frontend.WPF.DragAndDrop
{
    /// <summary>
    /// Drop target for GaltenixDrag payloads. It handles both collections, where the drop target is
    /// worked out from the mouse position, and single items, where the item itself is the target.
    /// </summary>
    public sealed class FrameworkElementDropBehavior : DropBehaviorBase
    {
        #region private members

        private FrameworkElementAdorner adorner;

        #endregion

        #region ctor

        public FrameworkElementDropBehavior()
        {
            DropEffect = DragDropEffects.Move;
        }
        #endregion

        #region private methods

        /// <summary>
        /// Only drops when the CanDrop set during DragEnter is still true. The adorner is hidden
        /// whether or not the drop succeeds.
        /// </summary>
        protected override bool OnDrop(object sender, DragEventArgs e)
        {
            var success = false;

            if (CanDrop)
            {
                var viewModel = AssociatedObject.DataContext as IDroppable;

                if (viewModel != null)
                {
                    var dataPresent = e.Data.GetDataPresent(typeof(GaltenixDrag));

                    if ((viewModel is IDroppableCollection) && dataPresent)
                    {
                        // A collection view model needs the sender to be an ItemsControl to find
                        // the target under the mouse; any other sender returns false without
                        // dropping.
                        var itemsControl = sender as ItemsControl;

                        if (itemsControl != null)
                        {
                            var position = e.GetPosition(itemsControl);

                            var dropTarget = GetDropTarget(position, itemsControl);

                            ((IDroppableCollection)viewModel).Drop(e.Data.GetData(typeof(GaltenixDrag)), dropTarget);
                            success = true;
                        }
                    }
                    else if ((viewModel is IDroppableItem) && dataPresent)
                    {
                        ((IDroppableItem)viewModel).Drop(e.Data.GetData(typeof(GaltenixDrag)));
                        success = true;
                    }
                }
            }

            adorner?.Remove();

            return success;
        }

        protected override bool OnLeave(object sender, DragEventArgs e)
        {
            adorner?.Remove();
            return true;
        }

        /// <summary>
        /// CanDrop keeps the value set by the last DragEnter, so the highlight is refreshed only
        /// for targets that accepted the payload.
        /// </summary>
        protected override bool OnDragOver(object sender, DragEventArgs e)
        {
            // Mouse currently over a drop container
            if (CanDrop)
            {
                adorner?.Update();
            }

            return true;
        }

        protected override bool OnDragEnter(object sender, DragEventArgs e)
        {
            var success = false;

            // Note: Some events are also generated when the ViewModel is a DetailsPaneViewModel.
            // This is due to uses of Blend behaviors in DetailsPaneView.xaml. Behaviors must be added
            // to each framework element individually.
            // This behavior is attached to every DataGridCell (even for DataGrids without DragDrop).
            var viewModel = AssociatedObject.DataContext as IDroppable;

            if (viewModel != null)
            {
                var dataPresent = e.Data.GetDataPresent(typeof(GaltenixDrag));

                if ((viewModel is IDroppableCollection) && dataPresent)
                {
                    var itemsControl = sender as ItemsControl;

                    if (itemsControl != null)
                    {
                        var draggedItems = e.Data.GetData(typeof(GaltenixDrag));
                        var position = e.GetPosition(itemsControl);

                        // Drop onto ContentItem
                        var dropTarget = GetDropTarget(position, itemsControl);

                        // Set flag wether Drop is possible on "viewModel + dropTarget" (=current "mouse location")
                        var collection = (IDroppableCollection)viewModel;
                        // The answer applies to the item under the mouse at enter time; DragOver
                        // does not check again, so moving to another item inside the same control
                        // does not change it.
                        CanDrop = collection.CanDrop(draggedItems, dropTarget);
                        success = true;
                    }
                }
                else if ((viewModel is IDroppableItem) && dataPresent)
                {
                    var draggedItem = e.Data.GetData(typeof(GaltenixDrag));

                    // Drop onto self
                    var droppableItem = (IDroppableItem)viewModel;
                    CanDrop = droppableItem.CanDrop(draggedItem);
                    success = true;
                }
            }

            // Highlight drop area IF Drop is allowed AND adorner not yet Initialized
            var adornerNotInitialized = adorner == null;
            // The adorner is created once, on the first DragEnter where CanDrop is true, and is
            // then only shown or hidden for the life of the behavior.
            if (adornerNotInitialized)
            {
                if (CanDrop)
                {
                    // Passing null here, when the sender is not a UIElement, would make the
                    // adorner constructor throw.
                    adorner = new FrameworkElementAdorner(sender as UIElement);
                }
            }

            return success;
        }

        /// <summary>
        /// Returns the group name when the mouse is over a group header of a grouped view, the
        /// item's DataContext when over an item container, and null when over empty space.
        /// </summary>
        private object GetDropTarget(Point position, ItemsControl dropContainer)
        {
            var uiElement = UIHelper.GetUIElement(dropContainer, position);

            object dropTarget = null;

            if (uiElement is GroupItem groupItem)
            {
                var dataContext = groupItem.DataContext;
                // Matches by type name because the runtime group type is internal to WPF; dynamic
                // is then used to read its Name property.
                if (dataContext.GetType().Name.Equals("CollectionViewGroupInternal", StringComparison.Ordinal))
                {
                    dynamic group = dataContext;
                    dropTarget = group.Name;
                }
            }
            else if (uiElement is FrameworkElement element)
            {
                dropTarget = element.DataContext;
            }

            return dropTarget;
        }

        #endregion
    }
}
