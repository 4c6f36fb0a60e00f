/*
 * Shows the field's Label text as a read-only TextBlock that FieldsDrawer places before or after
 * the data element.
 */
using Torvoza.Galtenix.Classes;
using System.Windows.Controls;

namespace Torvoza.Galtenix.DynGui.GuiElements
{
    internal class GuiElementLabel : GuiElement
    {
        public GuiElementLabel(FieldCache field) : base(field)
        {
            Control = new TextBlock { Text = field.Label };
            Control.SetResourceReference(System.Windows.FrameworkElement.StyleProperty, "LabelField");
            // This runs after the Control setter has applied Field.Width or DefaultWith, so the
            // label always sizes to its text.
            Control.Width = double.NaN;
        }

        public override bool IsResizable
        {
            get { return false; }
        }

        public override bool IsReadOnly
        {
            get { return true; }
            set { }
        }

        protected override double DefaultWith
        {
            get { return double.NaN; }
        }

        protected override object GetValue()
        {
            return null;
        }

        protected override void SetValue(object value)
        {
        }
    }
}
