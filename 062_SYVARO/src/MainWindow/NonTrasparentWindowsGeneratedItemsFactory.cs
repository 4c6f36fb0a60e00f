/*
 * Makes the docking control create opaque tool windows rather than transparent ones, with corners
 * clipped at a radius of 3 and a light gray background.
 */
using System.Windows;
using System.Windows.Media;
using Telerik.Windows.Controls.Docking;
using Telerik.Windows.Controls.Navigation;

namespace SYVARO.MainWindow {
    public class NonTrasparentWindowsGeneratedItemsFactory : DefaultGeneratedItemsFactory {

        public override ToolWindow CreateToolWindow() {
            // Starts from the default tool window, so only the three interop settings below
            // change.
            var tw = base.CreateToolWindow();
            RadWindowInteropHelper.SetAllowTransparency(tw, false);
            RadWindowInteropHelper.SetClipMaskCornerRadius(tw, new CornerRadius(3));
            RadWindowInteropHelper.SetOpaqueWindowBackground(tw, Brushes.LightGray);
            return tw;
        }
    }
}
