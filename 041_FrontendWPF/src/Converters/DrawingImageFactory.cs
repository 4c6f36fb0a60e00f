/*
 * Renders a vector icon element into a frozen DrawingImage. It may first move the canvas's last
 * child to a corner or to the center, then lays the element out at its size, and walks the visual
 * tree, copying each visual's drawing into nested drawing groups that carry its offset and
 * transform. Freezing makes the image unchangeable and usable across threads. The element passed
 * in is changed: the overlay keeps its new position.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Frontend.WPF.Icons;

namespace Frontend.WPF.Converters
{
    /// <summary>
    /// Turns vector icons (a Canvas, or a Viewbox around one) into frozen DrawingImages, placing an
    /// overlay icon (the canvas's last child) as asked.
    /// </summary>
    public static class DrawingImageFactory
    {
        public static ImageSource CreateFromCanvas(Canvas canvas, OverlayIconPlacement placement)
        {
            PlaceOverlay(canvas, placement);
            return Create(canvas, new Size(Dimension(canvas.Width), Dimension(canvas.Height)));
        }

        public static ImageSource CreateFromViewbox(Viewbox viewbox, OverlayIconPlacement placement)
        {
            // Only a Canvas child gets its overlay placed; any other child is drawn as it is.
            if (viewbox.Child is Canvas canvas)
                PlaceOverlay(canvas, placement);
            return Create(viewbox, new Size(Dimension(viewbox.Width), Dimension(viewbox.Height)));
        }

        /// <summary>
        /// An unset (NaN) or non-positive size falls back to 32; for example, a canvas with Width
        /// NaN and Height 24 is laid out at 32 by 24.
        /// </summary>
        private static double Dimension(double value) => double.IsNaN(value) || value <= 0 ? 32 : value;

        private static void PlaceOverlay(Canvas canvas, OverlayIconPlacement placement)
        {
            // With a single child there is no overlay, so nothing moves.
            if (placement == OverlayIconPlacement.NotRelevant || canvas.Children.Count < 2)
                return;

            var overlay = canvas.Children[canvas.Children.Count - 1] as FrameworkElement;
            if (overlay == null)
                return;

            var width = Dimension(canvas.Width);
            var height = Dimension(canvas.Height);
            var overlayWidth = double.IsNaN(overlay.Width) ? width / 2 : overlay.Width;
            var overlayHeight = double.IsNaN(overlay.Height) ? height / 2 : overlay.Height;
            // Any placement but Center uses factor 1, aligning the overlay with the right and
            // bottom edges; for a 32x32 canvas and a 16x16 overlay that gives 16,16, while Center
            // gives 8,8.
            var factor = placement == OverlayIconPlacement.Center ? 0.5 : 1.0;
            Canvas.SetLeft(overlay, (width - overlayWidth) * factor);
            Canvas.SetTop(overlay, (height - overlayHeight) * factor);
        }

        private static ImageSource Create(FrameworkElement element, Size size)
        {
            // Layout has to run first, so that the offsets and drawings read from the visual tree
            // are current.
            element.Measure(size);
            element.Arrange(new Rect(size));
            element.UpdateLayout();

            var drawing = new DrawingGroup();
            AddDrawings(element, drawing);
            var image = new DrawingImage(drawing);
            image.Freeze();
            return image;
        }

        /// <summary>
        /// Collects the drawing of the visual and of its children, each under its own offset and
        /// transform.
        /// </summary>
        private static void AddDrawings(Visual visual, DrawingGroup target)
        {
            var group = new DrawingGroup();
            var offset = VisualTreeHelper.GetOffset(visual);
            var transform = new TransformGroup();
            var own = VisualTreeHelper.GetTransform(visual);
            if (own != null)
                transform.Children.Add(own);
            // The element's own transform is applied before its offset within its parent.
            transform.Children.Add(new TranslateTransform(offset.X, offset.Y));
            group.Transform = transform;

            var content = VisualTreeHelper.GetDrawing(visual);
            if (content != null)
                group.Children.Add(content);

            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(visual); i++)
            {
                if (VisualTreeHelper.GetChild(visual, i) is Visual child)
                    AddDrawings(child, group);
            }

            target.Children.Add(group);
        }
    }
}
