/*
 * Code-behind for the sync occurrences window; its constructor only loads the content defined in
 * the markup.
 */
namespace Torvoza.Galtenix.Addins.OccurrenceSync.View
{
    using System.Windows;

    /// <summary>
    /// Interaction logic for SyncOccurrencesWindow.xaml
    /// </summary>
    public partial class SyncOccurrencesWindow : Window
    {
        public SyncOccurrencesWindow()
        {
            this.InitializeComponent();
        }
    }
}
