/*
 * Supplies a ViewFirstAttributePickerItemView as the view for each attribute tree item.
 */
using Frontend.WPF.View;

namespace Frontend.Controls.WPF.AttributePicker
{
    public class TreeItemViewFactory : ITreeItemViewFactory
    {
        public IView CreateItemView()
        {
            return new ViewFirstAttributePickerItemView();
        }
    }
}
