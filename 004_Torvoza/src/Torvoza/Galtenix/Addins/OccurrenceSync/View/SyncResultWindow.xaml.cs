/*
 * WPF window for sync results that exposes itself as an IView and keeps its height tied to its
 * content. Each time the content's size changes, the window's minimum and maximum heights are both
 * reset from the content height.
 */
namespace Torvoza.Galtenix.Addins.OccurrenceSync.View
{
    using System.Windows;
    using System.Windows.Controls;

    using Frontend.WPF.View;

    /// <summary>
    /// Interaction logic for SyncResultWindow.xaml
    /// </summary>
    public partial class SyncResultWindow : Window, IView
    {
        public SyncResultWindow()
        {
            this.InitializeComponent();
        }

        object IView.DataContext
        {
            set { base.DataContext = value; }
        }

        System.Windows.Threading.Dispatcher IView.Dispatcher
        {
            get { return this.Dispatcher; }
        }

        private void WindowContent_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The cast requires the window's content to be a StackPanel.
            var actualContentHeight = ((StackPanel)this.Content).ActualHeight; // WindowContent

            var buffer = 60; // TitleBar and Bottom frame

            // Setting min and max to the same value pins the height; for example, content 300 high
            // gives a window exactly 360 high.
            this.MinHeight = actualContentHeight + buffer;
            this.MaxHeight = actualContentHeight + buffer;
        }
    }
}
