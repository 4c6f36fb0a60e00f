/*
 * Top-level menu with one submenu per zone type from the room manager. Each submenu is a
 * ZoneSelectMenu that receives the list window and its zone type, so its own BuildMenu lists that
 * type's zones. Submenus are added and enabled by the zone type name.
 */
using Vulcan.VO;
using Vulcan;
using Torvoza.Galtenix.Classes;
using Vo.Library;
using Vo.ProjectLibrary;

namespace renraVo
{
    public class ZoneTypeSelectMenu : DynamicMenu
    {
        public ZoneTypeSelectMenu(params Vulcan.__Usual[] args) : base(args) { }

        public RoomItemListWindow oRoomListWindow;
        public override void BuildMenu(__Array aAIDs)
        {
            RoomManager oRoomManager = (RoomManager)oProject.RoomManager;
            __Array aZoneTypes = oRoomManager.GetZoneTypes();
            // Uses a 1-based count with element index j-1, as in ZoneSelectMenu.
            for (uint j = 1; j<= VulcanRTFuncs.Functions.ALen(aZoneTypes);j ++)
            {
                ZoneType oZoneType = (ZoneType)__Usual.ToObject(aZoneTypes.__GetElement((int)j - 1));
                // A new submenu is created for each type, and its fields are set before it is
                // appended.
                ZoneSelectMenu oZoneMenu = new ZoneSelectMenu(__Usual.op_Implicit(oProject),2);
                oZoneMenu.oRoomListWindow = oRoomListWindow;
                oZoneMenu.oZoneType = oZoneType;
                AppendItem(
                              oZoneMenu, 
                              1,
                              oZoneType.Name 
                              );
                EnableSubMenu(oZoneType.Name, true);
            }
        }
    }	
}
