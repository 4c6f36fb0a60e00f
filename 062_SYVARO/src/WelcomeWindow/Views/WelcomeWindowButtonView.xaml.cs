/*
 * Turns mouse enter and leave into FocusChanged(true) and FocusChanged(false), and mouse down into
 * Clicked. Both are weak events that WelcomeWindowButtonViewModel subscribes to.
 */
using Frontend.WPF.View;
using Infrastructure.Notification;
using System.Windows.Controls;
using System.Windows.Input;

namespace SYVARO.WelcomeWindow.Views
{
    public partial class WelcomeWindowButtonView : UserControl, IView
    {
        public WeakEvent Clicked = new WeakEvent();
        public WeakEvent<bool> FocusChanged = new WeakEvent<bool>();

        public WelcomeWindowButtonView()
        {
            InitializeComponent();
        }

        private void WelcomeWindowButtonView_OnMouseEnter(object sender, MouseEventArgs e)
        {
            FocusChanged.Fire(true);
        }

        private void WelcomeWindowButtonView_OnMouseLeave(object sender, MouseEventArgs e)
        {
            FocusChanged.Fire(false);
        }

        private void WelcomeWindowButtonView_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Fires on press rather than release, and for any mouse button.
            Clicked.Fire();
        }
    }
}
