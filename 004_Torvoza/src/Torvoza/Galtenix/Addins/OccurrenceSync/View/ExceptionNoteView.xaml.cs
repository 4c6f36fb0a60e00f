/*
 * WPF user control that shows an exception note and reports clicks on its show and hide details
 * hyperlinks through an event rather than keeping that state itself. It exposes DataContext and
 * Dispatcher through IView so a view model can bind to it. Each click handler raises the event and
 * then swaps which hyperlink is visible, so only one of the two is shown at a time.
 */
namespace Torvoza.Galtenix.Addins.OccurrenceSync.View
{
    using System;
    using System.Windows.Controls;
    using Frontend.WPF.View;

    /// <summary>
    /// Interaction logic for ExceptionNoteView.xaml
    /// </summary>
    public partial class ExceptionNoteView : UserControl, IView
    {
        public ExceptionNoteView()
        {
            this.InitializeComponent();
        }
        
        /// <summary>
        /// Raised with true when details are to be shown and false when hidden; ExceptionNote
        /// subscribes to it in its constructor.
        /// </summary>
        public event Action<bool> ToggleDetailsVisibility;

        object IView.DataContext
        {
            set { this.DataContext = value; }
        }

        System.Windows.Threading.Dispatcher IView.Dispatcher
        {
            get { return this.Dispatcher; }
        }

        private void ShowDetailsHyperlink_OnClick(object sender, System.Windows.RoutedEventArgs e)
        {
            this.ToggleDetailsVisibility(true);
            this.ShowDetailsHyperlink.Visibility = System.Windows.Visibility.Collapsed;
            this.HideDetailsHyperlink.Visibility = System.Windows.Visibility.Visible;
        }

        private void HideDetailsHyperlink_OnClick(object sender, System.Windows.RoutedEventArgs e)
        {
            this.ToggleDetailsVisibility(false);
            this.ShowDetailsHyperlink.Visibility = System.Windows.Visibility.Visible;
            this.HideDetailsHyperlink.Visibility = System.Windows.Visibility.Collapsed;            
        }
    }
}
