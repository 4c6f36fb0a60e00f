/*
 * Code-behind for the picker dialog's content, exposing a default size of 1020 by 720.
 */
using System.Windows.Controls;

namespace Desktop.Common.Dialogs.GroupElementPicker
{
    public partial class GroupElementPickerView : UserControl
    {
        public int DefaultWidth { get; } = 1020;

        public int DefaultHeight { get; } = 720;

        public GroupElementPickerView()
        {
            InitializeComponent();
        }
    }
}
