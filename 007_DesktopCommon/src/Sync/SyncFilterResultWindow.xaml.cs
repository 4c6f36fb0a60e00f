/*
 * Code-behind for a dialog window with a handler that closes it on cancel.
 */
namespace Desktop.Common.Sync
{
    using Frontend.WPF.Dialogs;
    using System.Windows;
    using System.Windows.Controls;

    public partial class SyncFilterResultWindow : DialogWindow
    {
        public SyncFilterResultWindow() : this(OwnerType.None)
        {  }

        public SyncFilterResultWindow(OwnerType ownertype) : base(ownertype)
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Closes the window without setting a dialog result here.
        /// </summary>
        void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
