using System.Windows.Controls;
using Frontend.WPF.View;

namespace Frontend.Controls.WPF.AttributePicker
{
    /// <summary>
    /// One row of the attribute picker tree: the group's or attribute's label, its help text as
    /// tool tip.
    /// </summary>
    public partial class ViewFirstAttributePickerItemView : UserControl, IView
    {
        public ViewFirstAttributePickerItemView()
        {
            InitializeComponent();
        }
    }
}
