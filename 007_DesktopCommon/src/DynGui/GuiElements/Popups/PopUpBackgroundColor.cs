/*
 * Internal choice of popup background, either yellow or the default colour.
 */
namespace Desktop.Common.DynGui.GuiElements.Popups
{
    internal enum PopUpBackgroundColor { Yellow, Default }
}
