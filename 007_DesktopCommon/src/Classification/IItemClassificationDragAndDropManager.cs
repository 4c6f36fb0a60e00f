using Frontend.WPF.DragAndDrop;

namespace Desktop.Common.Classification
{
    /// <summary>
    /// The drag-and-drop role of an item classification tree: articles dropped on an entry are
    /// classified under it.
    /// </summary>
    public interface IItemClassificationDragAndDropManager : IDragAndDropManager
    {
    }
}
