/*
 * The code-behind for the article-level picker window. It turns the OK and Cancel button clicks
 * into WeakEvent fires that the dialog view model subscribes to, and it exposes DataContext and
 * Dispatcher through IView.
 */
using System.Windows;
using Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Frontend.WPF.View;
using System.Windows.Controls;

namespace Desktop.Articles.Dialogs.SelectArticleLevel
{
    public partial class SelectArticleLevelEntryView : DialogWindow, IView
    {
        public WeakEvent Ok { get; set; } = new WeakEvent();
        public WeakEvent Cancel { get; set; } = new WeakEvent();

        public SelectArticleLevelEntryView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// This is a write-only explicit implementation, so the view model can set the binding
        /// context without seeing the WPF property.
        /// </summary>
        object IView.DataContext
        {
            set
            {
                this.DataContext = value;
            }
        }

        System.Windows.Threading.Dispatcher IView.Dispatcher => this.Dispatcher;

        private void ButtonOkClick(object sender, RoutedEventArgs e)
        {
            this.Ok.Fire();
        }

        private void ButtonCancel_OnClick(object sender, RoutedEventArgs e)
        {
            this.Cancel.Fire();
        }
    }
}
