/*
 * Dialog code-behind that only turns the OK, Cancel and Add button clicks into events of the same
 * names.
 */
using Frontend.WPF.Dialogs;
using Frontend.WPF.View;
using Infrastructure.Notification;


namespace SYVARO.Articles.Dialogs
{
    public partial class SelectArticleWithSuggestionDialogView : DialogWindow, IView
    {
        /// <summary>
        /// The view model handles these events: OK passes the selection to its callback and closes,
        /// Cancel closes, and Add opens the add-item dialog.
        /// </summary>
        public WeakEvent OK = new WeakEvent();
        public WeakEvent Cancel = new WeakEvent();
        public WeakEvent Add = new WeakEvent();

        public SelectArticleWithSuggestionDialogView(System.Windows.Window owner)
            : base(owner)
        {
            InitializeComponent();
        }

        private void OkButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            this.OK.Fire();
        }

        private void CancelClick(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Cancel.Fire();
        }

        private void AddButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Add.Fire();
        }
    }
}
