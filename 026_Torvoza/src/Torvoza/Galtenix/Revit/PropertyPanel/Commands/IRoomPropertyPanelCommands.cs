using Desktop.Common.Commands;

namespace Torvoza.Galtenix.Revit.PropertyPanel.Commands
{
    /// <summary>
    /// The room panel's link, unlink and equipment commands, which RoomPropertyPanelCommandProvider
    /// exposes as properties for the panel's buttons.
    /// </summary>
    public interface ILinkRoomCommand : IDesktopCommand
    {
    }

    public interface IUnlinkRoomCommand : IDesktopCommand
    {
    }

    public interface IOpenRoomEquipmentDialogCommand : IDesktopCommand
    {
    }
}
