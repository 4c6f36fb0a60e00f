/*
 * Carries a drag-and-drop manager on a node; BaseTreeItemViewModel finds it by exact type to
 * answer drag and drop calls.
 */
using Frontend.WPF.DragAndDrop;

namespace Frontend.Controls.WPF.TreeView
{
    public class DragAndDropTreeViewDecorator<T> : TreeViewDecorator<T>
    {
        public DragAndDropTreeViewDecorator(ITreeItemViewModel<T> owner, IDragAndDropManager dragAndDropManager) : base(owner)
        {
            DragAndDropManager = dragAndDropManager;
        }

        public IDragAndDropManager DragAndDropManager { get; }
    }
}
