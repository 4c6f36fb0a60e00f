/*
 * Edits a logical field with a CheckBox whose value is its nullable checked state.
 */
using Torvoza.Galtenix.Classes;
using System;
using System.Windows.Controls;

namespace Torvoza.Galtenix.DynGui.GuiElements
{
    public class GuiElementLogic : GuiElement
    {
        private readonly CheckBox control;
        private bool isReadOnly;

        public GuiElementLogic(FieldCache field) : base(field)
        {
            Control = control = new CheckBox();
            Control.SetResourceReference(System.Windows.FrameworkElement.StyleProperty, "LogicField");
        }


        public override bool IsResizable
        {
            get { return false; }
        }

        /// <summary>
        /// Read-only leaves the box looking enabled but blocks clicks, focus and tab stops, whereas
        /// the date, combobox and numeric elements disable their control or make its text
        /// read-only.
        /// </summary>
        public override bool IsReadOnly
        {
            get { return isReadOnly; }
            set
            {
                isReadOnly = value;
                control.IsHitTestVisible = !value;
                control.Focusable = !value;
                control.IsTabStop = !value;
            }
        }
        protected override double DefaultWith
        {
            get { return double.NaN; }
        }

        protected sealed override object GetValue()
        {
            // Returns a boxed bool?, so an indeterminate box yields null.
            return control.IsChecked;
        }

        protected override void SetValue(object value)
        {
            // Null unchecks the box, and any non-bool value throws ArgumentException, e.g. the
            // string "true".
            if (value is bool)
            {
                control.IsChecked = (bool?)value;
            }
            else if (value == null)
            {
                control.IsChecked = false;
            }
            else
            {
                throw new ArgumentException("GuiElement logic only accepts logical values");
            }
        }
    }
}
