/*
 * Creates a free-standing caption node with white fill, no visible border, black centred text and
 * a localized placeholder in brackets.
 */
using MindFusion.Diagramming.Wpf;
using Languages;

namespace Torvoza.Galtenix.Graph.Model
{
    using Language = Languages.Language;
    /// <summary>
    /// Implements a custom text caption node.
    /// </summary>
    class TextNode : ShapeNode
    {
        public TextNode()
            : base()
        {
            this.Text = "[" + Languages.Language.GetLang("LANG_NEW_TEXT") + "]";
            this.Brush = System.Windows.Media.Brushes.White;
            this.Stroke = System.Windows.Media.Brushes.Transparent;
            this.TextBrush = System.Windows.Media.Brushes.Black;
            this.StrokeThickness = 0;
            // Keeps the current top-left corner and sets the size to 100 by 20. All adjustment
            // handles are enabled so the caption can be resized.
            this.Bounds = new System.Windows.Rect(this.Bounds.Left, this.Bounds.Top, 100, 20);
            this.EnabledHandles = AdjustmentHandles.All;
            this.TextAlignment = System.Windows.TextAlignment.Center;
            this.TextVerticalAlignment = System.Windows.Media.AlignmentY.Center;
        }

        /// <summary>
        /// Initializes the TextNode as a copy of another one.
        /// </summary>
        /// <param name="prototype"></param>
        public TextNode(TextNode prototype) : base(prototype)
        {
            // After the base copy, Text is taken from the prototype, replacing the placeholder
            // text.
            Text = prototype.Text;
        }
    }
}
