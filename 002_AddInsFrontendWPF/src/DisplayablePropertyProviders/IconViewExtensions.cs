using System.Windows;
using System.Windows.Controls;

namespace AddIns.Frontend.WPF.DisplayablePropertyProviders
{
    /// <summary>
    /// Size and placement shared by the small icons of a property pane row (as the room pane's
    /// icon views set them): 17 x 17, centred vertically, 8 apart horizontally.
    /// </summary>
    internal static class IconViewExtensions
    {
        public static void SetCommonProperties(this UserControl view)
        {
            view.Width = 17;
            view.Height = 17;
            view.VerticalAlignment = VerticalAlignment.Center;
            view.Margin = new Thickness(8, view.Margin.Top, 8, view.Margin.Bottom);
        }
    }

    /// <summary>
    /// An empty icon that keeps rows without a sync direction aligned with those that have one.
    /// </summary>
    public class EmpySpaceIconView : UserControl
    {
        public EmpySpaceIconView()
        {
            this.SetCommonProperties();
        }
    }
}
