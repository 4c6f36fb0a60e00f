/*
 * Creates a view for an item of the attribute tree.
 */
using Frontend.WPF.View;

namespace Frontend.Controls.WPF.AttributePicker
{
    public interface ITreeItemViewFactory
    {
        IView CreateItemView();
    }
}
