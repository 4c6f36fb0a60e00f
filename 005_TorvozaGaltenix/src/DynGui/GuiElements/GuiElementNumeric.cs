/*
 * Edits a number in a right-aligned TextBox whose input is shaped by TextBoxMaskBehavior. The
 * constructor reads total and fractional precision from the field's GuiChar and turns them into a
 * mask, a maximum length and an int or decimal value type. Only after that does it assign Control.
 * Values pass through NumericConverter: GetValue converts the text back to int or decimal
 * according to the attached value type, and SetValue converts a value into display text.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using Frontend.WPF.Behaviors;
using Torvoza.Galtenix.Classes;
using Torvoza.Wpf;

namespace Torvoza.Galtenix.DynGui.GuiElements
{
    internal class GuiElementNumeric : GuiElement
    {
        private readonly TextBox control;

        public GuiElementNumeric(FieldCache field) : base(field)
        {
            control = new TextBox { Text = "0", TextAlignment = TextAlignment.Right };

            int preciseionAfterComma;
            int totalPrecision;

            string charLine = field.GuiChar ?? string.Empty;

            // "{5}" matches the first pattern: 5 total digits with 2 decimals. "{8,3}" matches the
            // second: 8 total, 3 decimals. Single-brace digits below 3, such as "{2}", match
            // neither and fall back to 7 and 2.
            Match matchPreciseion = Regex.Match(charLine, @"\{([3-9])\}");
            Match matchPreciseionAndComma = Regex.Match(charLine, @"\{([1-9]),([0-9])\}");

            if ( matchPreciseion.Success)
            {
                preciseionAfterComma = 2;
                totalPrecision = int.Parse(matchPreciseion.Groups[1].Value);
            }
            else if ( matchPreciseionAndComma.Success )
            {
                totalPrecision = int.Parse(matchPreciseionAndComma.Groups[1].Value);
                preciseionAfterComma = int.Parse(matchPreciseionAndComma.Groups[2].Value);
            }
            else
            {
                totalPrecision = 7;
                preciseionAfterComma = 2;
            }


            TextBoxMaskBehavior.ValueTypes valueType;
            string mask = "0:#,0.";

            // Zero decimals selects the Int value type. Otherwise the mask gains one zero per
            // decimal place, e.g. 3 decimals give "0:#,0.000".
            if (preciseionAfterComma == 0)
            {
                valueType = TextBoxMaskBehavior.ValueTypes.Int;
            }
            else
            {
                valueType = TextBoxMaskBehavior.ValueTypes.Decimal;
                mask += "0".Repeat(preciseionAfterComma);
            }

            TextBoxMaskBehavior.SetMask(control, mask);
            TextBoxMaskBehavior.SetMaximumLength(control, totalPrecision);
            TextBoxMaskBehavior.SetValueType(control, valueType);



            // Assigned after the behavior is configured, because the Control setter records the
            // initial value through GetValue, which reads the value type from the control.
            Control = control;
            Control.SetResourceReference(System.Windows.FrameworkElement.StyleProperty, "NumericField");
        }


        public override bool IsResizable
        {
            get { return false; }
        }

        public override bool IsReadOnly
        {
            get { return control.IsReadOnly; }
            set
            {
                control.IsReadOnly = value;
                control.SetValue(System.Windows.Controls.Control.IsTabStopProperty, !value);
            }
        }

        protected override double DefaultWith
        {
            get { return 60; }
        }

        protected sealed override object GetValue()
        {
            NumericConverter converter =  new NumericConverter();
            // The Int value type yields an int and any other type a decimal; Control and control
            // refer to the same TextBox.
            return converter.ConvertBack(this.control.Text, TextBoxMaskBehavior.GetValueType(this.Control) == TextBoxMaskBehavior.ValueTypes.Int
                    ? typeof(int) : typeof(decimal), null, null);
        }

        protected override void SetValue(object value)
        {
            NumericConverter converter = new NumericConverter();
            this.control.Text = (string) converter.Convert(value, typeof (string), null, null);
        }
    }
}
