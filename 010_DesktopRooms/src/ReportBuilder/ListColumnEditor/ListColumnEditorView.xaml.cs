using System.Windows.Controls;

namespace Desktop.Rooms.ReportBuilder.ListColumnEditor
{
    /// <summary>
    /// The column editor of a room list report (view of ListColumnEditorViewModel): the columns in
    /// order, add/remove/move, each column's header and width.
    /// </summary>
    public partial class ListColumnEditorView : UserControl
    {
        public ListColumnEditorView()
        {
            InitializeComponent();
        }
    }
}
