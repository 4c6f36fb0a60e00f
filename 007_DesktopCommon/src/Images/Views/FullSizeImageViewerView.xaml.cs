using System.Windows;
using Frontend.WPF.View;

namespace Desktop.Common.Images.Views
{
    /// <summary>
    /// Window showing one image in full size; the view model reacts to its Closed event.
    /// </summary>
    public partial class FullSizeImageViewerView : Window, IView
    {
        public FullSizeImageViewerView()
        {
            InitializeComponent();
        }
    }
}
