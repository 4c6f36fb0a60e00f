using System.Collections.Generic;

namespace Frontend.WPF.DragAndDrop
{
    /// <summary>
    /// Marks a view model that takes part in drag and drop as a drag source.
    /// </summary>
    public interface IDraggable
    {
    }

    /// <summary>
    /// A single item that can be dragged.
    /// </summary>
    public interface IDraggableItem : IDraggable
    {
        bool CanDrag { get; }

        object DragSource { get; }
    }

    /// <summary>
    /// A list whose selected items can be dragged.
    /// </summary>
    public interface IDraggableCollection : IDraggable
    {
        bool HasSelection { get; }

        bool CanDrag { get; }

        object DragSource { get; }
    }

    /// <summary>
    /// Marks a view model that takes part in drag and drop as a drop target.
    /// </summary>
    public interface IDroppable
    {
    }

    /// <summary>
    /// A single item that dragged data can be dropped on.
    /// </summary>
    public interface IDroppableItem : IDroppable
    {
        bool CanDrop(object dragSource);

        void Drop(object dragSource);
    }

    /// <summary>
    /// A list that dragged data can be dropped into, on the given target item.
    /// </summary>
    public interface IDroppableCollection : IDroppable
    {
        bool CanDrop(object dragSource, object dropTarget);

        void Drop(object dragSource, object dropTarget);
    }

    /// <summary>
    /// A view model that files from the file system can be dropped on.
    /// </summary>
    public interface IDroppableFiles
    {
        bool CanDrop(IEnumerable<string> files);

        void Drop(IEnumerable<string> files);
    }
}
