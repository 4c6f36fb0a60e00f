using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Frontend.WPF.DragAndDrop
{
    /// <summary>
    /// Adorns a FrameworkElement with circles at its four corners. Used to illustrate whether a drop is possible at the location.
    /// </summary>
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class FrameworkElementAdorner : Adorner
    {
        private readonly AdornerLayer adornerLayer;

        /// <summary>
        /// The adorner adds itself to the layer on construction, so each new instance adds one more
        /// overlay. GetAdornerLayer returns null when no layer exists above the element, which
        /// would throw on Add.
        /// </summary>
        public FrameworkElementAdorner(UIElement adornedElement) : base(adornedElement)
        {
            adornerLayer = AdornerLayer.GetAdornerLayer(AdornedElement);
            adornerLayer.Add(this);
        }

        /// <summary>
        /// Asks the layer to re-render the adornment for the element, then makes it visible again
        /// after a Remove.
        /// </summary>
        public void Update()
        {
            adornerLayer.Update(AdornedElement);
            Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Only hides the adorner; it stays in the adorner layer and can be shown again by Update.
        /// </summary>
        public void Remove()
        {
            Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// Uses DesiredSize rather than ActualSize, so the corners follow the size from the last
        /// measure pass.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            // Get the element's size
            var elementRect = new Rect(AdornedElement.DesiredSize);

            // Create the pen and brush to draw with.
            var brush = new SolidColorBrush(Colors.Red);
            brush.Opacity = 0.5;
            var renderPen = new Pen(new SolidColorBrush(Colors.White), 1.5);

            // Draw a circle at each corner.
            const double radius = 5;
            // Each circle is centred on a corner with a radius of 5, so it reaches 5 units outside
            // the element's bounds.
            drawingContext.DrawEllipse(brush, renderPen, elementRect.TopLeft, radius, radius);
            drawingContext.DrawEllipse(brush, renderPen, elementRect.TopRight, radius, radius);
            drawingContext.DrawEllipse(brush, renderPen, elementRect.BottomLeft, radius, radius);
            drawingContext.DrawEllipse(brush, renderPen, elementRect.BottomRight, radius, radius);
        }
    }
}
