/*
 * Shows the field's GuiText as a wrapping, styled TextBlock, underlined when GuiLogic is set and
 * centered when GuiNumber is 1. It never takes input, so its read-only state is fixed and its
 * width follows the content.
 */
using System.Windows;
using System.Windows.Controls;
using Infrastructure.DynGUI;

namespace Desktop.Common.DynGui.GuiElements
{
    /// <summary>
    /// GUI element for WPF label
    /// </summary>
    public class GuiElementFixedText : GuiElement
    {
        public GuiElementFixedText(IFieldDefinition fieldDefinition)
            : base(fieldDefinition)
        {
            var textblock = new TextBlock { Text = fieldDefinition.GuiText, TextWrapping = TextWrapping.Wrap };
            Control = textblock;

            Control.SetResourceReference(FrameworkElement.StyleProperty, "FixedtextField");

            // Underline text
            if(fieldDefinition.GuiLogic)
            {
                textblock.TextDecorations = new TextDecorationCollection(TextDecorations.Underline);
            }

            // Center text horizontally
            if(fieldDefinition.GuiNumber == 1)
            {
                textblock.HorizontalAlignment = HorizontalAlignment.Center;
            }
        }

        public override bool IsReadOnly
        {
            get { return true; }
            // Assignments are ignored, so the element stays read-only whatever the caller sets.
            set { }
        }

        public override bool IsResizable
        {
            get { return false; }
        }

        protected override double DefaultWidth
        {
            // NaN leaves the text block sized by its content.
            get { return double.NaN; }
        }

        /// <summary>
        /// Nothing to toggle, since a TextBlock takes no input.
        /// </summary>
        protected override void SetReadOnly(bool value)
        {
        }
    }
}
