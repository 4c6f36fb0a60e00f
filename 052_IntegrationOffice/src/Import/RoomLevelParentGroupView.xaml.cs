/*
 * Code-behind for the room level parent group view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Integration.Office.Import {

    public partial class RoomLevelParentGroupView : UserControl {

        public RoomLevelParentGroupView () {
            InitializeComponent ();
        }
    }
}
