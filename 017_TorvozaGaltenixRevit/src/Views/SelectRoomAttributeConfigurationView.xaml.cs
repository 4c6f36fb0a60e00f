using System.Windows.Controls;

namespace Torvoza.Galtenix.Revit.Views
{
    /// <summary>
    /// The room configuration used when rooms are created from linked models: its name and a button that opens the configuration selection (SelectRoomAttributeConfigurationViewModel).
    /// </summary>
    public partial class SelectRoomAttributeConfigurationView : UserControl
    {
        public SelectRoomAttributeConfigurationView()
        {
            InitializeComponent();
        }
    }
}
