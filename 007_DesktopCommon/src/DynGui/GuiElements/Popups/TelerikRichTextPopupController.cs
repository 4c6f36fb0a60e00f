/*
 * Shows a formatted-text editor as a modal popup, with an HTML data provider between the editor's
 * document and the element's Value. The binding is dropped once the popup closes.
 */
using System.Windows.Data;
using Infrastructure.DynGUI;
using Telerik.Windows.Documents.FormatProviders.Html;

namespace Desktop.Common.DynGui.GuiElements.Popups
{
    /// <summary>
    /// Opens a formatted text field in a larger editor; the edited document is the field's HTML
    /// value.
    /// </summary>
    internal class TelerikRichTextPopupController
    {
        internal void ShowPopup(IFieldDefinition fieldDefinition, GuiElement element)
        {
            var editor = new TelerikRadRichTextBox { IsReadOnly = element.IsReadOnly };
            // The provider turns the document of editor.RichTextBox into HTML and back; the
            // binding below is set on the provider, not on the editor.
            var htmlDataProvider = new HtmlDataProvider { RichTextBox = editor.RichTextBox };
            htmlDataProvider.SetBinding(
                HtmlDataProvider.HtmlProperty,
                new Binding("Value")
                {
                    Source = element,
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });

            PopupWindowFactory.Create(fieldDefinition, element, editor).ShowDialog();
            // Runs only after ShowDialog returns; clearing the binding stops the provider from
            // writing further changes to element.Value once the editor is gone.
            BindingOperations.ClearBinding(htmlDataProvider, HtmlDataProvider.HtmlProperty);
        }
    }
}
