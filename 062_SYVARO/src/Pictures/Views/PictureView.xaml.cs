using Frontend.WPF.View;
using System.Windows.Controls;

namespace SYVARO.Pictures.Views
{
    /// <summary>
    /// Interaction logic for PictureView.xaml
    /// </summary>
    public partial class PictureView : UserControl, IView
    {
        public PictureView()
        {
            // Builds this control from PictureView.xaml through the generated partial class.
            InitializeComponent();
        }
    }
}
