using System.Windows.Controls;
using System.Windows.Threading;
using Frontend.WPF.View;

namespace Desktop.Common.Images.Views
{
    /// <summary>
    /// The image tab: its toolbar buttons above the image pane.
    /// </summary>
    public partial class ImageTabView : UserControl, IView
    {
        public ImageTabView()
        {
            InitializeComponent();
        }

        object IView.DataContext
        {
            set => DataContext = value;
        }

        Dispatcher IView.Dispatcher => Dispatcher;
    }
}
