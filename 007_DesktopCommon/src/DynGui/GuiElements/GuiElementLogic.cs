/*
 * Represents a boolean field as a two-state CheckBox whose IsChecked is bound two-way to the
 * element's Value through a small nested converter. Read-only mode disables the box and also
 * blocks mouse, focus and tab access.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Domain.DynGui;
using Infrastructure.DynGUI;

namespace Desktop.Common.DynGui.GuiElements
{
    /// <summary>
    /// GUI element for logic part fo DynGui (CheckBox)
    /// </summary>
    public class GuiElementLogic : GuiElement
    {
        private static readonly GuiElementLogicConverter Converter =
            new GuiElementLogicConverter();

        private readonly CheckBox control;

        public GuiElementLogic(IFieldDefinition fieldDefinition)
            : base(fieldDefinition)
        {
            var checkBox = new CheckBox
                               {IsThreeState = false};
            Control = checkBox;
            control = checkBox;

            Control.SetResourceReference(FrameworkElement.StyleProperty, "LogicField");

            control.SetBinding(ToggleButton.IsCheckedProperty, new Binding("Value")
            {
                Source = this,
                Mode = BindingMode.TwoWay,
                Converter = Converter,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
        }

        public override bool IsResizable
        {
            get { return false; }
        }

        protected override double DefaultWidth
        {
            get { return Double.NaN; }
        }

        protected override void SetReadOnly(bool value)
        {
            // Unlike the combobox, the box is also disabled, in addition to blocking hit testing,
            // focus and tab navigation.
            control.IsEnabled = !value;
            control.IsHitTestVisible = !value;
            control.Focusable = !value;
            control.SetValue(System.Windows.Controls.Control.IsTabStopProperty, !value);
        }

        /// <summary>
        /// Binding converter
        /// </summary>
        private sealed class GuiElementLogicConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                // Any non-bool Value, including null, shows as unchecked; e.g. a Value of "yes"
                // displays as false.
                if (value is bool)
                {
                    return value;
                }
                return false;
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                // The checkbox state is returned unchanged, so Value receives the bool from
                // IsChecked.
                return value;
            }
        }
    }
}
