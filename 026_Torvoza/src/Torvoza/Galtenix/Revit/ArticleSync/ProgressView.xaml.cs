using System.Windows.Controls;

namespace Torvoza.Galtenix.Revit.ArticleSync
{
    /// <summary>
    /// Interaction logic for ProgressView.xaml
    /// </summary>
    public partial class ProgressView : UserControl
    {
        /// <summary>
        /// Content of this view is defined entirely in its XAML.
        /// </summary>
        public ProgressView()
        {
            InitializeComponent();
        }
    }
}
