/*
 * Code-behind for the entry picker window. The OK and Cancel click handlers only fire weak events,
 * so whoever subscribes decides what happens.
 */
using System.Windows;
using Frontend.WPF.Dialogs;
using Frontend.WPF.View;
using Infrastructure.Notification;

namespace Desktop.Common.Classification.Views
{
    /// <summary>
    /// Dialog window holding a classification tree with OK and Cancel.
    /// </summary>
    public partial class SelectClassificationEntryView : DialogWindow, IView
    {
        public SelectClassificationEntryView()
            : base()
        {
            InitializeComponent();
            // Both events exist before any click, so the handlers never find null unless a caller
            // replaces them through the setters.
            Ok = new WeakEvent();
            Cancel = new WeakEvent();
        }

        public WeakEvent Ok { get; set; }

        public WeakEvent Cancel { get; set; }

        private void OkClick(object sender, RoutedEventArgs e)
        {
            Ok.Fire();
        }

        private void CancelClick(object sender, RoutedEventArgs e)
        {
            Cancel.Fire();
        }
    }
}
