/*
 * Shows fixed text from the field's GuiChar as a read-only TextBlock that has no value.
 */
using System.Windows;
using System.Windows.Controls;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.DynGui.GuiElements
{
    internal class GuiElementFixedText : GuiElement
    {
        public GuiElementFixedText(FieldCache field) : base(field)
        {
            TextBlock textBlock = new TextBlock { Text = field.GuiChar };
            Control = textBlock;
            Control.SetResourceReference(FrameworkElement.StyleProperty, "FixedtextField");
            // GuiLogic underlines the text and GuiNum 1 centers it. Both are applied to the same
            // TextBlock after Control is set.
            if (field.GuiLogic)
            {
                textBlock.TextDecorations = new TextDecorationCollection(TextDecorations.Underline);
            }
            if (field.GuiNum == 1)
            {
                textBlock.HorizontalAlignment = HorizontalAlignment.Center;
            }
        }


        public override bool IsReadOnly
        {
            get { return true; }
            set { }
        }

        public override bool IsResizable
        {
            get { return false; }
        }

        protected override double DefaultWith
        {
            get { return double.NaN; }
        }

        /// <summary>
        /// With null stored and returned, HasChanged compares null with null, so this element never
        /// counts as changed, and setting a value has no effect.
        /// </summary>
        protected override object GetValue()
        {
            return null;
        }

        protected override void SetValue(object value)
        {
        }
    }
}
