namespace Torvoza.Galtenix.View
{
    using System.Windows;

    /// <summary>
    /// Lists what MainViewModel changed in a diagram while loading it (nodes of levels or rooms that no longer
    /// exist, removed); DiagramLoadChangesSummaryViewModel holds the lines.
    /// </summary>
    public partial class DiagramLoadChangesSummaryDialog : Window, Frontend.WPF.View.IView
    {
        public DiagramLoadChangesSummaryDialog()
        {
            InitializeComponent();
        }
    }
}
