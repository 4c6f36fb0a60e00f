namespace Desktop.Rooms.Navigation
{
    using Frontend.WPF.DragAndDrop;

    /// <summary>
    /// Drag and drop of rooms onto room levels in the rooms navigation trees
    /// (bound to RoomLevelDragAndDropManager).
    /// </summary>
    public interface IRoomLevelDragAndDropManager : IDragAndDropManager
    {
        bool CanDrag(object dragSource);
    }
}
