/*
 * Code-behind for the tender group selection window. The OK and Cancel buttons only raise the
 * matching weak events, and the IView members pass the window's data context and dispatcher to
 * whatever drives the view.
 */
using System.Windows;
using System.Windows.Threading;
using Frontend.WPF.Dialogs;
using Frontend.WPF.View;
using Infrastructure.Notification;

namespace Torvoza.Galtenix.SYVARO.Views.TenderGroup
{
    /// <summary>
    /// Interaktionslogik für SelectTenderGroupEntryDialogView.xaml
    /// </summary>
    public partial class SelectTenderGroupEntryDialogView : DialogWindow, IView
    {
        /// <summary>
        /// Subscribers decide what OK and Cancel mean; the click handlers below neither close the
        /// window nor set a dialog result.
        /// </summary>
        public WeakEvent OK = new WeakEvent();
        public WeakEvent Cancel = new WeakEvent();

        public SelectTenderGroupEntryDialogView(Window owner) : base(owner)
        {
            InitializeComponent();
        }

        private void ButtonOK_OnClick(object sender, RoutedEventArgs e)
        {
            OK.Fire();
        }

        private void ButtonCancel_OnClick(object sender, RoutedEventArgs e)
        {
            Cancel.Fire();
        }

        #region View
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
