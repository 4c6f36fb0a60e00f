namespace Desktop.Rooms.Reports
{
    using Desktop.Common.Toolbar.Controls;

    /// <summary>
    /// The report menu of the room templates perspective's import/export tab (bound to RoomTemplateReportMenuItemProvider).
    /// </summary>
    public interface IRoomTemplateReportMenuItemProvider : IMenuItemProvider
    {
    }
}
