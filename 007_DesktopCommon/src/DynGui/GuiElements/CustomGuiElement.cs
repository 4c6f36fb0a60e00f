/*
 * Shows a user control supplied by a CustomPropertyElement as a fixed-size, non-resizable form
 * field tied to the element's first field, and turns read-only into a disabled control.
 */
using System.Linq;
using System.Windows;
using Desktop.Common.Property.Model;
using Infrastructure.DynGUI;

namespace Desktop.Common.DynGui.GuiElements
{
    public class CustomGuiElement : GuiElement
    {
        public CustomGuiElement(CustomPropertyElement customPropertyElement)
            : base(customPropertyElement.Fields.First())
        {
            // The control's own size is read before Control is assigned, because the Control
            // setter overwrites Width and Height from the field definition. The two lines after
            // the assignment put the original size back.
            double controlHeight = customPropertyElement.UserControl.Height;
            double controlWidth = customPropertyElement.UserControl.Width;
            // DefaultWidth must be set before Control, because the setter reads it when the field
            // definition has no width. A control without a positive width falls back to 20.
            DefaultWidth = customPropertyElement.UserControl.Width > 0.0 ? customPropertyElement.UserControl.Width : 20.0;
            IsResizable = false;
            Control = customPropertyElement.UserControl;
            Control.Height = controlHeight;
            Control.Width = controlWidth;
        }

        public override bool IsResizable { get; }
        protected override double DefaultWidth { get; }
        protected override void SetReadOnly(bool value) => Control.IsEnabled = !value;
    }
}
