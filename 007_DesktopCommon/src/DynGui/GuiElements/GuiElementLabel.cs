/*
 * Displays the field definition's Label as a styled TextBlock that is always read-only, not
 * resizable and sized to its content.
 */
using System.Windows;
using System.Windows.Controls;
using Infrastructure.DynGUI;

namespace Desktop.Common.DynGui.GuiElements
{
    /// <summary>
    /// GUI element for WPF label
    /// </summary>
    public class GuiElementLabel : GuiElement
    {
        public GuiElementLabel(IFieldDefinition fieldDefinition)
            : base(fieldDefinition)
        {
            Control = new TextBlock { Text = fieldDefinition.Label };

            Control.SetResourceReference(FrameworkElement.StyleProperty, "LabelField");

            // A local NaN width outranks any width from the LabelField style, so the text sizes to
            // its content.
            Control.Width = double.NaN;
        }

        public override bool IsResizable
        {
            get { return false; }
        }

        public override bool IsReadOnly
        {
            get { return true; }
            // Assignments are ignored, so the label can never become editable.
            set { }
        }

        protected override double DefaultWidth
        {
            get { return double.NaN; }
        }

        protected override void SetReadOnly(bool value)
        {
        }
    }
}
