/*
 * Code-behind for a tree control that re-raises mouse double-clicks as a weak DoubleClick
 * notification.
 */
using Frontend.WPF.View;
using Infrastructure.Notification;
using System.Windows.Controls;
using System.Windows.Input;

namespace SYVARO.Files.Views.Classifications
{
    public partial class SelectFileClassificationsTreeView : UserControl, IView
    {
        public WeakEvent DoubleClick = new WeakEvent();

        public SelectFileClassificationsTreeView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The sender and event arguments are ignored, so listeners cannot tell which item was
        /// clicked.
        /// </summary>
        private void SelectFileClassificationsTreeView_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            DoubleClick.Fire();
        }
    }
}
