/*
 * Navigation view that turns two button clicks into the Back and Forward notifications. Listeners
 * subscribe to the public WeakEvent fields, and neither event carries any data.
 */
using System.Windows.Controls;
using Frontend.WPF.View;
using Infrastructure.Notification;

namespace Desktop.Common.Images.Views
{
    /// <summary>
    /// Interaction logic for BackForwardView.xaml
    /// </summary>
    public partial class BackForwardView : IView
    {
        public WeakEvent Back = new WeakEvent();
        public WeakEvent Forward = new WeakEvent();

        public BackForwardView()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Button_Click raises Back and Button_Click_1 raises Forward; each fires once per
            // click.
            Back.Fire();
        }

        private void Button_Click_1(object sender, System.Windows.RoutedEventArgs e)
        {
            Forward.Fire();
        }
    }
}
