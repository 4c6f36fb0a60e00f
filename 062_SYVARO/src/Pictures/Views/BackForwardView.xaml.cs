/*
 * Code-behind with two click handlers that raise the weak events Back and Forward; the IView
 * members forward DataContext and Dispatcher to the WPF control.
 */
using Infrastructure.Notification;
using System.Windows;
using Frontend.WPF.View;

namespace SYVARO.Pictures.Views
{
    public partial class BackForwardView : IView
    {
        public WeakEvent Back = new WeakEvent();

        public WeakEvent Forward = new WeakEvent();

        public BackForwardView()
        {
            InitializeComponent();
        }

        object IView.DataContext
        {
            set { DataContext = value; }
        }

        System.Windows.Threading.Dispatcher IView.Dispatcher
        {
            get { return Dispatcher; }
        }

        /// <summary>
        /// Listeners attached to Back or Forward are notified through WeakEvent.Fire with no
        /// arguments.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Back.Fire();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            Forward.Fire();
        }
    }
}
