using System.Windows.Controls;
using System.Windows.Threading;
using Frontend.WPF.View;

namespace Desktop.Common.Images.Views
{
    /// <summary>
    /// The selected image's note, editable where the user may change the entity's images.
    /// </summary>
    public partial class ControlsView : UserControl, IView
    {
        public ControlsView()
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
