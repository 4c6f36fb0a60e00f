/*
 * Code-behind for the controller control; a mouse-down on its element raises Start, which the
 * controller view model handles to begin loading the remaining pages.
 */
using System.Windows;
using System.Windows.Controls;
using Frontend.WPF.View;

namespace Frontend.Controls.WPF.AsyncList
{
    public partial class AsyncListControllerView : UserControl, IView
    {
        public event System.Action Start;

        public AsyncListControllerView()
        {
            InitializeComponent();
        }

        private void UIElement_OnMouseDown(object sender, RoutedEventArgs routedEventArgs)
        {
            Start.Invoke();
        }
    }
}
