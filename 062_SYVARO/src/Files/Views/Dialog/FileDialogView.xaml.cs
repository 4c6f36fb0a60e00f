/*
 * Code-behind for an owned dialog window that reports its closing through a weak DialogClosing
 * event.
 */
using System.ComponentModel;
using System.Windows;
using Frontend.WPF.Dialogs;
using Frontend.WPF.View;
using Infrastructure.Notification;

namespace SYVARO.Files.Views.Dialog
{
    public partial class FileDialogView : DialogWindow, IView
    {
        public WeakEvent DialogClosing = new WeakEvent();

        public FileDialogView(Window owner) : base(owner)
        {
            InitializeComponent();
            // Hooking Closing means every way of closing the window reaches listeners, not only
            // button clicks.
            Closing += WhenClosing;
        }

        /// <summary>
        /// The cancel arguments are not passed on, so listeners are told about the close but cannot
        /// stop it through this event.
        /// </summary>
        private void WhenClosing(object sender, CancelEventArgs e)
        {
            DialogClosing.Fire();
        }
    }
}
