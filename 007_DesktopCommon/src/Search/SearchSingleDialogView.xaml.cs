/*
 * Code-behind for a dialog window whose OK and Cancel buttons raise matching weak events. Unlike
 * the multiple-selection dialog, it takes no title argument.
 */
namespace Desktop.Common.Search
{
    using System.Windows;
    using Frontend.WPF.Dialogs;
    using Frontend.WPF.View;
    using Infrastructure.Notification;

    public partial class SearchSingleDialogView : DialogWindow, IView
    {
        public SearchSingleDialogView(Window owner)
            : base(owner)
        {
            this.InitializeComponent();

            // Created here, so the handlers below can fire them on the first click.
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
