/*
 * Shows a selection field as a combobox filled from the field's enumeration values. Its value is
 * read and written as the box's text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.DynGui.GuiElements
{
    public class GuiElementCombobox : GuiElementSelection
    {
        private readonly ComboBox control;

        public GuiElementCombobox(FieldCache field) : base(field)
        {
            control = new ComboBox { VerticalAlignment = VerticalAlignment.Center };
            Control = control;
            Control.SetResourceReference(FrameworkElement.StyleProperty, "ComboboxField");
            field.DataEnumAsArray.ForEach(a => control.Items.Add(a));
            // FieldsDrawer uses this element only for GuiNum above 3. Above 5 the box also accepts
            // typed text, so GuiNum 4 or 5 gives a fixed list.
            if (field.GuiNum > 5)
            {
                control.IsEditable = true;
            }
            if (field.GuiLogic)
            {
                // Inserted at index 0 after the values are loaded, so an empty choice heads the
                // list.
                control.Items.Insert(0, String.Empty);
            }
        }

        public override bool IsReadOnly
        {
            get { return control.IsReadOnly; }
            set
            {
                control.IsEnabled = !value;
                control.SetValue(System.Windows.Controls.Control.IsTabStopProperty, !value);
            }
        }

        protected sealed override object GetValue()
        {
            return control.Text;
        }

        protected override void SetValue(object value)
        {
            // Null is shown as empty text; any other value is shown through ToString.
            control.Text = value == null
                               ? String.Empty
                               : value.ToString();
        }
    }
}
