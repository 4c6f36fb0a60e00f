using System.Windows;

namespace Torvoza.Galtenix.View
{
    /// <summary>
    /// The occurrence sync's preview of its match (an OccurrencesSyncFilterResultViewModel): the
    /// linked and matched pairs, the occurrences only galteNix plans, the instances only the model holds.
    /// </summary>
    public partial class SyncMatchPreviewWindow : Window
    {
        public SyncMatchPreviewWindow()
        {
            InitializeComponent();
        }
    }
}
