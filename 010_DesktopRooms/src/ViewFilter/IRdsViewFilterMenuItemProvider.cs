namespace Desktop.Rooms.ViewFilter
{
    using Desktop.Common.Toolbar.Controls;

    /// <summary>
    /// The RDS view filter menu of the rooms and room templates tabs (bound to RdsViewFilterMenuItemProvider).
    /// </summary>
    public interface IRdsViewFilterMenuItemProvider : IMenuItemProvider
    {
    }
}
