/*
 * Image viewer view that reports a left-button double-click through the DoubleClick event; single
 * clicks and other buttons raise nothing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Desktop.Common.ViewModels;
using Frontend.WPF.View;
using Infrastructure.Notification;

namespace Desktop.Common.Images.Views
{
    public partial class EmbeddedImageViewerView : IView
    {
        public EmbeddedImageViewerView()
        {
            InitializeComponent();
            DoubleClick = new WeakEvent();
        }

        public WeakEvent DoubleClick { get; set; }

        private void UIElement_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // WPF sets ClickCount to 2 on the second press of a double-click. A third quick press
            // gives 3, so it does not fire again.
            if (e.ChangedButton == MouseButton.Left && e.ClickCount == 2)
            {
                DoubleClick.Fire();    
            }
        }
    }
}
