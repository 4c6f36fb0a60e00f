namespace Desktop.Rooms.Reports
{
    using Desktop.Common.Toolbar.Controls;

    /// <summary>
    /// The report menu of the rooms perspective's import/export tab (bound to RoomReportMenuItemProvider).
    /// </summary>
    public interface IRoomReportMenuItemProvider : IMenuItemProvider
    {
    }
}
