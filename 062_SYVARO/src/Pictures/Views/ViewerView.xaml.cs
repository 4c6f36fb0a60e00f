using Frontend.WPF.View;
using System.Windows;

namespace SYVARO.Pictures.Views
{
    /// <summary>
    /// Interaction logic for ViewerView.xaml
    /// </summary>
    public partial class ViewerView : Window, IView
    {
        public ViewerView()
        {
            // Builds this window from ViewerView.xaml through the generated partial class.
            InitializeComponent();
        }
    }
}
