using System.Windows.Controls;

namespace Frontend.Controls.WPF.AttributePicker
{
    /// <summary>
    /// Picks one attribute from the tree. Its view model comes from the container (DataContext).
    /// </summary>
    public partial class SingleSelectAttributePickerView : UserControl
    {
        public SingleSelectAttributePickerView()
        {
            InitializeComponent();
        }

        public int DefaultWidth => 400;

        public int DefaultHeight => 600;
    }
}
