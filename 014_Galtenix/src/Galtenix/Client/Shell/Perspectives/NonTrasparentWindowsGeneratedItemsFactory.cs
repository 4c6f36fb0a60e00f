/*
 * Makes the docking control create floating tool windows that are opaque, with a light-gray
 * background and slightly rounded corners.
 */
using System.Windows;
using System.Windows.Media;
using Telerik.Windows.Controls.Docking;
using Telerik.Windows.Controls.Navigation;

namespace Galtenix.Client.Shell.Perspectives
{
    internal class NonTrasparentWindowsGeneratedItemsFactory : DefaultGeneratedItemsFactory
    {

        public override ToolWindow CreateToolWindow()
        {
            var toolWindow = base.CreateToolWindow();
            // With transparency off the window cannot show see-through regions, so the 3-unit
            // corner clip and the opaque light-gray background set below take its place.
            RadWindowInteropHelper.SetAllowTransparency(toolWindow, false);
            RadWindowInteropHelper.SetClipMaskCornerRadius(toolWindow, new CornerRadius(3));
            RadWindowInteropHelper.SetOpaqueWindowBackground(toolWindow, Brushes.LightGray);

            return toolWindow;
        }
    }
}
