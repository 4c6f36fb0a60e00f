/*
 * Tracks unsaved IFC file changes through open, save and close notifications.
 */
namespace Integration.Ifc
{
    public interface IIfcFileStatus
    {
        bool IfcFileHasChanged { get; }
        void OnFileClosed();
        void OnFileOpened();
        void OnFileSaved();
    }
}
