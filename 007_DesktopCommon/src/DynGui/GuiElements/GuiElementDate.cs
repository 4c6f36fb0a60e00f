/*
 * Wraps a WPF DatePicker whose selected date is bound two-way to the element's Value through a
 * shared ToDateConverter. The month the calendar first shows can be moved into the past by the
 * field's GuiNumber.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Frontend.WPF.Converters;
using Infrastructure.DynGUI;
using Infrastructure.Extensions;

namespace Desktop.Common.DynGui.GuiElements
{
    /// <summary>
    /// GUI element for date controls
    /// </summary>
    public class GuiElementDate : GuiElement
    {
        private static readonly ToDateConverter Converter =
            new ToDateConverter();

        private readonly DatePicker datePickerControl;

        public GuiElementDate(IFieldDefinition fieldDefinition)
            : base(fieldDefinition)
        {
            Control = datePickerControl = new DatePicker();
            Control.SetResourceReference(FrameworkElement.StyleProperty, "DateField");
            if(fieldDefinition.GuiNumber > 0)
            {
                // DisplayDate only chooses which month the calendar opens on and does not select a
                // date; GuiNumber 30 opens on the month containing the day 30 days before today.
                datePickerControl.DisplayDate = DateTime.Today.AddDays(-fieldDefinition.GuiNumber);
            }
            var binding = new Binding("Value")
            {
                Source = this,
                Mode = BindingMode.TwoWay,
                Converter = Converter,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };
            datePickerControl.SetBinding(DatePicker.SelectedDateProperty, binding);
        }

        public override bool IsResizable
        {
            // Only a field whose width is 0 is resizable.
            get { return FieldDefinition.Width == 0; }
        }

        protected override double DefaultWidth
        {
            get { return 140; }
        }

        protected override void SetReadOnly(bool value)
        {
            // Read-only disables the picker entirely and removes it from the tab order.
            datePickerControl.IsEnabled = !value;
            datePickerControl.SetValue(System.Windows.Controls.Control.IsTabStopProperty, !value);
        }
    }
}
