/*
 * Provides a colour picker form field. Its CurrentColor is bound two-way to the element's Value
 * through a converter, and each change in the picker is pushed to Value at once. Read-only
 * disables the picker and takes it out of the tab order.
 */
using Frontend.Controls.WPF.ColorPicker;
using Frontend.WPF.Converters.ValueConverters;
using Infrastructure.DynGUI;
using System;
using System.Windows.Controls;
using System.Windows.Data;


namespace Desktop.Common.DynGui.GuiElements
{
    public class GuiElementColor : GuiElement
    {
        /// <summary>
        /// Static, so every colour field shares one converter instance.
        /// </summary>
        private static readonly StringToColorConverter Converter = new StringToColorConverter();
        private readonly ColorPicker colorPickerControl;

        public GuiElementColor(IFieldDefinition fieldDefinition)
            : base(fieldDefinition)
        {
            // Assigning Control applies the field's sizing. Without a field width the picker is
            // 120 wide.
            Control = colorPickerControl = new ColorPicker();
            Control.SetResourceReference(System.Windows.FrameworkElement.StyleProperty, "ColorField");
            // Source is this element, so the path "Value" is the Value dependency property.
            // PropertyChanged writes back on every colour change, not on lost focus.
            var binding = new Binding("Value") { Source = this, Mode = BindingMode.TwoWay, Converter = Converter, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
            colorPickerControl.SetBinding(ColorPicker.CurrentColorProperty, binding);
        }

        public override bool IsResizable => false;
        protected override double DefaultWidth => 120;
        protected override void SetReadOnly(bool value)
        {
            colorPickerControl.IsEnabled = !value;
            colorPickerControl.SetValue(System.Windows.Controls.Control.IsTabStopProperty, !value);
        }
    }
}
