using System.Windows.Controls;
using System.Windows.Threading;
using Frontend.WPF.View;

namespace Desktop.Common.Classification.Views
{
    /// <summary>
    /// A classification entry in a tree: its label, bold as the tree's bold manager decides.
    /// </summary>
    public partial class ClassificationTreeItemView : UserControl, IView
    {
        public ClassificationTreeItemView()
        {
            InitializeComponent();
        }

        object IView.DataContext
        {
            set => DataContext = value;
        }

        Dispatcher IView.Dispatcher => Dispatcher;
    }
}
