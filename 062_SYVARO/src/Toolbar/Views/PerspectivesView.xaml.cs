/*
 * WPF view for the perspectives area. Apart from loading its XAML, it only routes the IView
 * DataContext setter and Dispatcher getter to the control's own members.
 */
using System.Windows.Controls;
using System.Windows.Threading;
using Frontend.WPF.View;

namespace SYVARO.Toolbar.Views
{
    /// <summary>
    /// Interaction logic for PerspectivesView.xaml
    /// </summary>
    public partial class PerspectivesView : UserControl, IPerspectivesView
    {
        public PerspectivesView()
        {
            InitializeComponent();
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
