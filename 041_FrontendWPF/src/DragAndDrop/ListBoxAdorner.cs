using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Frontend.WPF.DragAndDrop
{
    /// <summary>
    /// Adorns a DockPanel, which is part of a ListBox's ItemTemplate to show a line above or below the DockPanel.
    /// Used to show a drop spot when re-sorting a ListBox.
    /// </summary>
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class ListBoxAdorner : Adorner
    {
        private readonly AdornerLayer adornerLayer;
        
        /// <summary>
        /// The layer is passed in rather than looked up, so every adorner created by a manager
        /// shares that manager's layer.
        /// </summary>
        public ListBoxAdorner(UIElement adornedElement, AdornerLayer adornerLayer)
            : base(adornedElement)
        {
            // new layers should not be added every time adorner is created !
            this.adornerLayer = adornerLayer;
            this.adornerLayer.Add(this);
        }

        /// <summary>
        /// Selects whether the insertion line is drawn along the top edge (true) or the bottom edge
        /// (false). Set it before Update so the render uses the new value.
        /// </summary>
        public bool IsAboveElement { get; set; }

        public void Update()
        {
            adornerLayer.Update(AdornedElement);
            Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Hidden adorners are never taken out of the layer, so each replacement adds one more
        /// hidden child.
        /// </summary>
        public void Remove()
        {
            Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// A 3-unit line at 50% opacity is drawn across the full DesiredSize width.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            // Get the element's size
            var elementRect = new Rect(AdornedElement.DesiredSize);

            // Create the pen and brush to draw with.
            const double edgeWidth = 3;

            var renderBrush = new SolidColorBrush(Colors.Black);
            renderBrush.Opacity = 0.5;

            var renderPen = new Pen(renderBrush, edgeWidth);

            // Draw the line above or below the element.
            if (IsAboveElement)
            {
                drawingContext.DrawLine(renderPen, elementRect.TopLeft, elementRect.TopRight);
            }
            else
            {
                drawingContext.DrawLine(renderPen, elementRect.BottomLeft, elementRect.BottomRight);
            }
        }
    }
}
