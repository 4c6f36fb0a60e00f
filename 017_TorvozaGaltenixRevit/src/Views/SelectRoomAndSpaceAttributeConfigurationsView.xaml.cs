using System.Windows.Controls;

namespace Torvoza.Galtenix.Revit.Views
{
    /// <summary>
    /// The room and the space configuration used when spaces are created from the rooms of linked models, each with a button that opens the configuration selection (SelectRoomAndSpaceAttributeConfigurationsViewModel).
    /// </summary>
    public partial class SelectRoomAndSpaceAttributeConfigurationsView : UserControl
    {
        public SelectRoomAndSpaceAttributeConfigurationsView()
        {
            InitializeComponent();
        }
    }
}
