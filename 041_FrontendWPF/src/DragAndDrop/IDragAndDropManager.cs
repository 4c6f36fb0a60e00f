namespace Frontend.WPF.DragAndDrop
{
    /// <summary>
    /// Decides whether an item can be dragged, and on and carries out drops of dragged data onto target items.
    /// </summary>
    public interface IDragAndDropManager
    {
        bool CanDrag(object dragSource);

        bool CanDrop(object dragSource, object dropTarget);

        void Drop(object dragSource, object dropTarget);
    }
}
