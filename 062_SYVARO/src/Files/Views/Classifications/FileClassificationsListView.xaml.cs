/*
 * Code-behind for a list control that turns a mouse double-click into a weak DoubleClick
 * notification for listeners outside the view.
 */
using System.Windows.Controls;
using System.Windows.Input;
using Frontend.WPF.View;
using Infrastructure.Notification;

namespace SYVARO.Files.Views.Classifications
{
    public partial class FileClassificationsListView : UserControl, IView
    {
        public WeakEvent DoubleClick = new WeakEvent();

        public FileClassificationsListView()
        {
            InitializeComponent();
        }

        private void Control_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            DoubleClick.Fire();
        }
    }
}
