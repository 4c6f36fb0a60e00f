namespace Frontend.WPF.DragAndDrop
{
    /// <summary>
    /// Decides on and carries out drops of dragged data onto target items.
    /// </summary>
    public interface IDragAndDropManager
    {
        bool CanDrop(object dragSource, object dropTarget);

        void Drop(object dragSource, object dropTarget);
    }
}
