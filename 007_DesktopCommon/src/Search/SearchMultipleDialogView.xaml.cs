/*
 * Code-behind for a dialog window that gets its owner and title at construction. Its OK and Cancel
 * buttons raise matching weak events, which a listener subscribes to after construction.
 */
namespace Desktop.Common.Search
{
    using System.Windows;
    using Frontend.WPF.Dialogs;
    using Frontend.WPF.View;
    using Infrastructure.Notification;

    public partial class SearchMultipleDialogView : DialogWindow, IView
    {
        public SearchMultipleDialogView(Window owner, string title)
            : base(owner)
        {
            this.InitializeComponent();

            Title = title;
            // Both events exist before any click, so the click handlers can fire them without a
            // null check.
            OK = new WeakEvent();
            Cancel = new WeakEvent();
        }

        public WeakEvent OK { get; set; }

        public WeakEvent Cancel { get; set; }

        private void ButtonClick(object sender, RoutedEventArgs e)
        {
            OK.Fire();
        }

        private void CancelClick(object sender, RoutedEventArgs e)
        {
            Cancel.Fire();
        }
    }
}
