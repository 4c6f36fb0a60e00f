/*
 * Looks up a room group type's view filter and receives filter changes.
 */
namespace Domain
{
    public interface IRoomGroupRdsViewFilterManager
    {
        IViewFilter GetViewFilterForGroupType(RoomGroupType roomGroupType);
        void OnViewFilterChanged(IViewFilter viewFilter);
    }
}
