using System.Windows.Controls;

namespace Torvoza.Galtenix.Revit.Views
{
    /// <summary>
    /// The space configuration used when spaces are created from linked models: its name and a button that opens the configuration selection (SelectSpaceAttributeConfigurationViewModel).
    /// </summary>
    public partial class SelectSpaceAttributeConfigurationView : UserControl
    {
        public SelectSpaceAttributeConfigurationView()
        {
            InitializeComponent();
        }
    }
}
