/*
 * Message dialog that binds to itself for its title and message. The OK handler only closes the
 * window, while the Close handler runs the caller's callback.
 */
using System;
using System.Windows;
using Frontend.WPF.Dialogs;
using Frontend.WPF.View;

namespace Desktop.Common.Dialogs
{
    public partial class GenericMessageDialog : IView
    {
        private readonly Action onCloseAction;

        /// <summary>
        /// Title and Message are set before InitializeComponent, and DataContext is assigned last,
        /// because Message raises no change notification and bindings must read its final value.
        /// </summary>
        public GenericMessageDialog(Window owner, string title, string message, Action onCloseAction) : base(owner)
        {
            this.onCloseAction = onCloseAction;
            Title = title;
            Message = message;
            InitializeComponent();
            DataContext = this;
        }

        public string Message { get; }

        private void OK(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Close(object sender, RoutedEventArgs e)
        {
            // Requires a non-null action. This handler does not close the window itself; it only
            // runs the callback.
            onCloseAction.Invoke();
        }
    }
}
