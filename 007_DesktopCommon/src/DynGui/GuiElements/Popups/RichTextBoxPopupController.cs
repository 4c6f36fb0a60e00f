/*
 * Builds a spell-checked multi-line editor for a field, binds it to the element's Value and shows
 * it as a modal popup. Edits reach the element while the user types, so there is no separate save
 * step.
 */
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Frontend.Controls.WPF.RichTextControl;
using Infrastructure.DynGUI;

namespace Desktop.Common.DynGui.GuiElements.Popups
{
    /// <summary>
    /// Opens a multi-line text field in a larger editor; what is typed there is the field's value.
    /// </summary>
    internal class RichTextBoxPopupController
    {
        internal void ShowPopup(IFieldDefinition fieldDefinition, PopUpBackgroundColor backgroundColor, GuiElement element)
        {
            var editor = new RichTextBoxControl
            {
                Mode = RichTextBoxMode.MultiLine,
                IsReadOnly = element.IsReadOnly,
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto
            };
            editor.SpellCheck.IsEnabled = true;
            // Only Yellow changes the background; any other PopUpBackgroundColor keeps the
            // control's default.
            if (backgroundColor == PopUpBackgroundColor.Yellow)
            {
                editor.Background = Brushes.LightYellow;
            }

            // Two-way with PropertyChanged, so every change in the editor is written back through
            // TextConverter at once, not when the popup closes.
            editor.SetBinding(
                RichTextBoxControl.TextProperty,
                new Binding("Value")
                {
                    Source = element,
                    Converter = GuiElementSimpleMultiLine.TextConverter,
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });

            // ShowDialog blocks until the popup closes, so ShowPopup returns only after editing
            // has ended.
            PopupWindowFactory.Create(fieldDefinition, element, editor).ShowDialog();
        }
    }
}
