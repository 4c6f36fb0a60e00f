/*
 * Callback types for viewer readiness and selection change notifications.
 */
namespace Vo.ProjectLibrary
{
    public delegate void IfcViewerReady();
    public delegate void IfcViewerSelectionChanged(IfcViewerSelectionChangedObject oSelected);
}
