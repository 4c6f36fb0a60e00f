/*
 * Code-behind for the welcome window view; it only loads its XAML and is passed to
 * WelcomeWindowViewModel.
 */
using System.Windows.Controls;

using Frontend.WPF.View;

namespace SYVARO.WelcomeWindow.Views
{
    /// <summary>
    /// Interaction logic for WelcomeWindowView.xaml
    /// </summary>
    public partial class WelcomeWindowView : UserControl, IView
    {
        public WelcomeWindowView()
        {
            InitializeComponent();
        }
    }
}
