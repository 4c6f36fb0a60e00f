/*
 * Code-behind for an owned dialog window used to select file classifications. Each of its OK,
 * Cancel, Add and Remove button handlers fires the matching weak event, and the view itself holds
 * no selection logic.
 */
using Frontend.WPF.Dialogs;
using Frontend.WPF.View;
using Infrastructure.Notification;
using System.Windows;

namespace SYVARO.Files.Views.Classifications
{
    public partial class SelectFileClassificationsView : DialogWindow, IView
    {
        /// <summary>
        /// The OK and Cancel handlers only fire these events and never close the window, so closing
        /// is left to subscribers.
        /// </summary>
        public WeakEvent Ok = new WeakEvent();
        public WeakEvent Cancel = new WeakEvent();
        public WeakEvent Add = new WeakEvent();
        public WeakEvent Remove = new WeakEvent();

        public SelectFileClassificationsView(Window owner) : base(owner)
        {
            InitializeComponent();
        }

        private void OkButtonClick(object sender, RoutedEventArgs e)
        {
            Ok.Fire();
        }

        private void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            Cancel.Fire();
        }

        private void AddButtonClick(object sender, RoutedEventArgs e)
        {
            Add.Fire();
        }

        private void RemoveButtonClick(object sender, RoutedEventArgs e)
        {
            Remove.Fire();
        }
    }
}
