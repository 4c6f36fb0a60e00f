/*
 * Maps a point inside an ItemsControl to the item container under it, and tells whether a point
 * lies in the upper half of an element; the drop behaviors use these to find drop targets and to
 * place the insertion line.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Frontend.WPF.DragAndDrop
{
    /// <summary>
    /// Provides some helper methods for drag 'n' drop operations.
    /// </summary>
    public static class UIHelper
    {
        public static UIElement GetUIElement(ItemsControl container, Point position)
        {
            if (!(container.InputHitTest(position) is UIElement element))
            {
                return null;
            }

            while (element != null)
            {
                // Walks up the visual tree from the hit element until the generator recognizes an
                // item container; if none is found, or the point is over nothing, the result is
                // null.
                if (container.ItemContainerGenerator.ItemFromContainer(element) != DependencyProperty.UnsetValue)
                {
                    return element;
                }

                element = VisualTreeHelper.GetParent(element) as UIElement;
            }

            return null;
        }

        public static bool IsPositionAboveElement(UIElement i, Point relativePosition)
        {
            // The element must be a FrameworkElement, and a point exactly at half the height
            // counts as below.
            var positionIsInUpperHalf = relativePosition.Y < ((FrameworkElement)i).ActualHeight / 2;

            if (positionIsInUpperHalf)
            {
                return true;
            }

            return false;
        }
    }
}
