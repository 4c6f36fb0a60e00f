/*
 * Builds the room dialog's tab order once, in the constructor: core properties, RDS, images and
 * documents, then the equipment-list tabs the user may see. Non-finishes lists come first by
 * Position, then finishes lists by Position. Load rebuilds nothing; it only raises TabsLoaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Configuration;
using Desktop.Rooms.PropertyPane;
using Desktop.Rooms.RoomDialog.RDS;
using Domain;

namespace Desktop.Rooms.RoomDialog
{
    public class RoomDialogTabProvider : ITabsProvider<Room>
    {
        public RoomDialogTabProvider(
            RoomRdsTabWrapper roomRDSViewModel,
            ImagesTabWrapper imagesTab,
            PropertiesTabWrapper<Room> propertiesTab,
            RoomDisplayablePropertiesProvider displayableProperties,
            IItemResolver<RoomEquipmentListWrapper, EquipmentListType> creator,
            IUser user,
            RoomDocumentsTabWrapper documentsTab)
        {
            // Set here so the properties tab can pass it to its data provider on load.
            propertiesTab.DisplayableProperties = displayableProperties;

            var tabs = new List<ITabsViewModel> {propertiesTab, roomRDSViewModel, imagesTab, documentsTab};

            // ToList makes both filters below work on one enumeration of the resolved tabs.
            var eqlistTabs = creator.Get().Where(w => user.CanSeeEquipmentList(w.EquipmentListType)).ToList();

            var equipmentListTabsWithoutFinishes =
                eqlistTabs.Where(eqType => !eqType.EquipmentListType.IsFinishesType)
                    .OrderBy(tab => tab.EquipmentListType.Position);

            tabs.AddRange(equipmentListTabsWithoutFinishes);

            var equipmentListTabsOnlyFinishes = eqlistTabs.Where(tab => tab.EquipmentListType.IsFinishesType)
                .OrderBy(tab => tab.EquipmentListType.Position);

            tabs.AddRange(equipmentListTabsOnlyFinishes);
            
            Tabs = new List<ITabsViewModel>(tabs);
        }

        public IList<ITabsViewModel> Tabs { get; }
        public event EventHandler TabsLoaded;
        
        public void Load(Room entity, Room previousEntity)
        {
            TabsLoaded?.Invoke(this, EventArgs.Empty);
        }
    }
}
