using System.Windows.Controls;

namespace AddIns.Frontend.WPF.Panel
{
    /// <summary>
    /// The content of the host's property pane (Revit's dockable pane, ArchiCAD's palette).
    /// </summary>
    public partial class LoginOrContentPaneView : UserControl
    {
        public LoginOrContentPaneView(LoginOrContentPaneViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }
    }
}
