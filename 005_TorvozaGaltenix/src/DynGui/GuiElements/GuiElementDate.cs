/*
 * Edits a date field with a DatePicker and exchanges its value as a yyyyMMdd string, which is
 * empty when no date is picked.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.DynGui.GuiElements
{
    public class GuiElementDate : GuiElement
    {
        private readonly DatePicker control;
        private bool isReadOnly;

        public GuiElementDate(FieldCache field) : base(field)
        {
            Control = control = new DatePicker();
            Control.SetResourceReference(FrameworkElement.StyleProperty, "DateField");
            // GuiNum counts days back from today to set the month the calendar first shows; e.g.
            // 30 opens near the date thirty days ago. It does not select a date.
            if (field.GuiNum > 0)
            {
                control.DisplayDate = DateTime.Today.AddDays(-field.GuiNum);
            }
        }


        public override bool IsResizable
        {
            // Only a field without a width is resizable. It starts at DefaultWith 140 until
            // FieldsDrawer clears the width of the row's last resizable element.
            get { return Field.Width == 0; }
        }

        public override bool IsReadOnly
        {
            get { return isReadOnly; }
            set
            {
                isReadOnly = value;
                // A disabled picker accepts no input, and removing the tab stop keeps Tab from
                // landing on it.
                control.IsEnabled = !value;
                control.SetValue(System.Windows.Controls.Control.IsTabStopProperty, !value);
            }
        }
        protected override double DefaultWith
        {
            get { return 140; }
        }

        protected sealed override object GetValue()
        {
            return control.SelectedDate != null
                       ? control.SelectedDate.Value.ToString("yyyyMMdd")
                       : String.Empty;
        }

        protected override void SetValue(object value)
        {
            // Null clears the date, and so does an empty string. Any other string must be exactly
            // yyyyMMdd, or ParseExact throws FormatException. Values of other types leave the date
            // unchanged.
            if (value == null)
            {
                control.SelectedDate = null;
            }
            string s = value as string;
            if (s != null)
            {
                control.SelectedDate = s.Length == 0
                                           ? (DateTime?) null
                                           : DateTime.ParseExact(s, "yyyyMMdd", CultureInfo.CurrentCulture);
            }
            if (value is DateTime)
            {
                control.SelectedDate = (DateTime) value;
            }
        }
    }
}
