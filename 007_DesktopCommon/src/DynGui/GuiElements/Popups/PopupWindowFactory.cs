using System.Windows;
using Infrastructure.DynGUI;

namespace Desktop.Common.DynGui.GuiElements.Popups
{
    /// <summary>
    /// The larger editor window the text fields open on F2: titled with the field's name, over the
    /// window holding the field; the editor edits the field's value directly.
    /// </summary>
    internal static class PopupWindowFactory
    {
        internal static Window Create(IFieldDefinition fieldDefinition, GuiElement element, FrameworkElement editor)
        {
            var owner = Window.GetWindow(element.Control);
            return new Window
            {
                Title = FieldDefinitionTitleExtractor.GetTitle(fieldDefinition),
                Content = editor,
                Width = 600,
                Height = 400,
                Owner = owner,
                WindowStartupLocation = owner == null ? WindowStartupLocation.CenterScreen : WindowStartupLocation.CenterOwner,
                ShowInTaskbar = false
            };
        }
    }
}
