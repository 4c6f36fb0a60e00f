/*
 * Code-behind for the occurrence connections group view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Integration.Office.Import {

    public partial class OccurrenceConnectionsGroupView : UserControl {

        public OccurrenceConnectionsGroupView () {
            InitializeComponent ();
        }
    }
}
