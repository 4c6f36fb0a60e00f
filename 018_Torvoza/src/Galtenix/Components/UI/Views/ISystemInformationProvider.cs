/*
 * Returns information, of a caller-chosen type, about the currently selected system link.
 */
using Integration.Components;
using Integration.Revit;

namespace Galtenix.Components.UI.Views
{
    public interface ISystemInformationProvider<out TOut>
    {
        TOut GetSelectedSystemLinkInfo();
    }
}
