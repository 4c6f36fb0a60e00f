/*
 * A window made to stay unseen: hidden, never activated, left out of the taskbar and placed far
 * off every screen.
 */
using System.Windows;

namespace Galtenix.Client.Warmup
{
    /// <summary>
    /// Interaction logic for PreLoadUi.xaml
    /// </summary>
    public partial class PreloadUi : Window
    {
        public PreloadUi()
        {
            ShowActivated = false;
            ShowInTaskbar = false;
            Visibility = Visibility.Hidden;
            WindowStartupLocation = WindowStartupLocation.Manual;
            Left = -50000;
            Top = -50000;

            InitializeComponent();
        }
    }
}
