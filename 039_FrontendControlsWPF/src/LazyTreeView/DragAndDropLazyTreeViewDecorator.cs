using Frontend.WPF.DragAndDrop;

namespace Frontend.Controls.WPF.LazyTreeView
{
    /// <summary>
    /// Carries the drag-and-drop manager of a lazy tree item (as DragAndDropTreeViewDecorator does for the
    /// plain tree); the item finds it by its exact type.
    /// </summary>
    public class DragAndDropLazyTreeViewDecorator : ILazyTreeViewDecorator
    {
        public DragAndDropLazyTreeViewDecorator(IDragAndDropManager dragAndDropManager)
        {
            DragAndDropManager = dragAndDropManager;
        }

        public IDragAndDropManager DragAndDropManager { get; }
    }
}
