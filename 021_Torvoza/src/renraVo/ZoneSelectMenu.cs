using System;
using Vulcan.VO;
using Vulcan;
using Torvoza.Galtenix.Classes;
using Vo.Library;
using Vo.ProjectLibrary;

namespace renraVo
{
    public class ZoneSelectMenu : DynamicMenu
    {
    	public ZoneSelectMenu(params Vulcan.__Usual[] args) : base(args) { }
        public RoomItemListWindow oRoomListWindow;
        public ZoneType oZoneType;
        /// <summary>
        /// Adds one menu entry per zone of oZoneType; oZoneType must be set before the menu is
        /// built.
        /// </summary>
        public override void BuildMenu(__Array aAIDs)
        {
            RoomManager oRoomManager = (RoomManager)oProject.RoomManager;
            __Array aZones = oRoomManager.GetZones(oZoneType.Name);
            // Vulcan arrays are 1-based, so j runs from 1 to ALen and the element index is j - 1.
            for (uint j = 1; j<= VulcanRTFuncs.Functions.ALen(aZones);j ++)
            {
                Zone oZone = (Zone)__Usual.ToObject(aZones.__GetElement((int)j - 1));
                // Each listed zone is also attached as a child of the zone type.
                oZoneType.AppendChild(oZone);
                HyperLabelWithCargo oHLabel = new HyperLabelWithCargo(new __Symbol("ZONE"), oZone.Name,  __Usual._NIL, oZone.Name);
                oHLabel.Cargo = __Usual.op_Implicit(oZone);
                // The shared counter hands out a unique ID to every menu item, so the item can be
                // enabled by ID.
                int nMenuID = ++Library.Functions.MenuIDCounter;
                Torvoza.Galtenix.Classes.Action oAction = new Torvoza.Galtenix.Classes.Action(
                                        nMenuID,
                                        132,
                                        0,
                                        "",
                                        1,
                                        2,
                                        oHLabel);
                AppendItem(oAction);
                EnableItem(nMenuID);
            }
        }
    }
}
