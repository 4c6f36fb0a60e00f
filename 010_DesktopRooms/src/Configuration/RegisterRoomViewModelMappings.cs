/*
 * Registers, with the shared view model mapper, the domain item type each room module list view
 * model is paired with.
 */
using Desktop.Common.ModuleRegistration;
using Desktop.Rooms.Area.RoomGroups;
using Desktop.Rooms.Area.RoomLevels;
using Domain;
using Desktop.Rooms.TemplateUsageList;
using Desktop.Rooms.RoomTemplateList;
using Desktop.Common.ViewModels;
using Desktop.Rooms.Occurrences;
using Desktop.Rooms.RoomList;

namespace Desktop.Rooms.Configuration
{
    public class RegisterRoomViewModelMappings : INeedToRegisterViewModelMappings
    {
        public void RegisterViewModelMappings()
        {
            ViewModelMapper.AddViewModelTypeMapping(typeof(RoomTemplateListViewModel), typeof(RoomTemplate));
            ViewModelMapper.AddViewModelTypeMapping(typeof(RoomTemplatesPaneViewModel), typeof(RoomTemplate));
            ViewModelMapper.AddViewModelTypeMapping(typeof(RoomListViewModel), typeof(Room));
            ViewModelMapper.AddViewModelTypeMapping(typeof(RoomLevelAreaListViewModel), typeof(RoomLevel));
            // TemplateUsageListViewModel is paired with Room, not RoomTemplate, so Room appears
            // twice in this list, just as RoomTemplate does in the first two entries.
            ViewModelMapper.AddViewModelTypeMapping(typeof(TemplateUsageListViewModel), typeof(Room));
            ViewModelMapper.AddViewModelTypeMapping(typeof(OccurrencesInRoomListViewModel), typeof(Occurrence));
            ViewModelMapper.AddViewModelTypeMapping(typeof(RoomGroupAreaListViewModel), typeof(RoomGroup));
        }
    }
}
