/*
 * WPF view for a single perspective button. It turns a mouse press on its element into a Clicked
 * WeakEvent for listeners, and exposes its DataContext and Dispatcher through the IView interface.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Frontend.WPF.View;
using Infrastructure.Notification;

namespace SYVARO.Toolbar.Views
{
    /// <summary>
    /// Interaction logic for PerspectiveButtonView.xaml
    /// </summary>
    public partial class PerspectiveButtonView : UserControl, IView
    {
        public WeakEvent Clicked = new WeakEvent();

        public PerspectiveButtonView()
        {
            InitializeComponent();
        }

        private void UIElement_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            Clicked.Fire();
        }

        #region IView Members
        object IView.DataContext
        {
            set { DataContext = value; }
        }

        Dispatcher IView.Dispatcher
        {
            get { return Dispatcher; }
        }
        #endregion
    }
}
