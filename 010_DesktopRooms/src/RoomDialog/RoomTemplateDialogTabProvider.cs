/*
 * Builds the room template dialog's tab list and rebuilds it when the template type changes.
 * CreateTabList always starts with core properties, adds RDS unless the type is "E", then images
 * and documents, then equipment-list tabs chosen by type. The visible equipment-list wrappers are
 * resolved and permission-checked once and reused by later rebuilds. Each rebuild replaces Tabs
 * and raises TabsLoaded so the dialog can reselect its tab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Configuration;
using Desktop.Rooms.EquipmentList.RoomTemplates;
using Desktop.Rooms.PropertyPane;
using Desktop.Rooms.RoomDialog.RDS;
using Domain;
using Infrastructure.Extensions;

namespace Desktop.Rooms.RoomDialog
{
    public class RoomTemplateDialogTabProvider : ITabsProvider<RoomTemplate>
    {
        private readonly ImagesTabWrapper imagesTab;
        private readonly PropertiesTabWrapper<RoomTemplate> propertiesTab;
        private readonly RoomTemplateRdsTabWrapper rdsTabWrapper;
        private readonly IItemResolver<RoomTemplateEquipmentListWrapper, EquipmentListType> creator;
        private readonly RoomTemplateDocumentsTabWrapper documentsTab;
        private readonly IUserPermission currentUserPermission;
        /// <summary>
        /// Filled on the first CreateTabList and reused by every later rebuild, so creator.Get()
        /// runs once per provider.
        /// </summary>
        private IList<RoomTemplateEquipmentListWrapper> equipmentListTabs;

        public RoomTemplateDialogTabProvider(
            ImagesTabWrapper imagesTab,
            PropertiesTabWrapper<RoomTemplate> propertiesTab,
            RoomTemplateRdsTabWrapper rdsTabWrapper,
            RoomTemplateDisplayablePropertiesProvider displayableProperties,
            IItemResolver<RoomTemplateEquipmentListWrapper, EquipmentListType> creator,
            IUserPermission currentUserPermission,
            RoomTemplateDocumentsTabWrapper documentsTab)
        {
            this.imagesTab = imagesTab;
            this.propertiesTab = propertiesTab;
            this.rdsTabWrapper = rdsTabWrapper;
            this.creator = creator;
            this.currentUserPermission = currentUserPermission;
            this.documentsTab = documentsTab;
            this.propertiesTab.DisplayableProperties = displayableProperties;
            // Called with null so a tab list exists before any template is loaded; with null, RDS
            // and every visible equipment-list tab are included.
            CreateTabList(null);
        }
        
        public IList<ITabsViewModel> Tabs { get; private set; }
        public event EventHandler TabsLoaded;
        
        public void Load(RoomTemplate entity, RoomTemplate previousEntity)
        {
            // Rebuild is skipped only for a non-null template whose type equals the previous one;
            // a null entity always rebuilds, and with no previous entity only a null type skips.
            if (entity!=null && entity.TemplateType == previousEntity?.TemplateType)
            {
                return;
            }
            
            CreateTabList(entity);
        }

        /// <summary>
        /// Non-finishes lists come first, each group ordered by Position; OrderBy is stable, so
        /// equal positions keep their input order.
        /// </summary>
        private static void AddEquipmentListTabsInOrder(List<ITabsViewModel> tabs, IList<RoomTemplateEquipmentListWrapper> equipmentListTabs)
        {
            var equipmentListTabsWithoutFinishes = equipmentListTabs
                .Where(eqType => !eqType.EquipmentListType.IsFinishesType)
                .OrderBy(tab => tab.EquipmentListType.Position);
            tabs.AddRange(equipmentListTabsWithoutFinishes);

            var equipmentListTabsOnlyFinishes = equipmentListTabs.Where(eqType => eqType.EquipmentListType.IsFinishesType)
                .OrderBy(tab => tab.EquipmentListType.Position);
            tabs.AddRange(equipmentListTabsOnlyFinishes);
        }

        private void CreateTabList(RoomTemplate entity)
        {
            var tabs = new List<ITabsViewModel> { propertiesTab };
            // Template type "E" gets no RDS tab; any other type, or no template, does.
            if (entity?.TemplateType != "E") {
                tabs.Add(rdsTabWrapper);
            }
            tabs.Add(imagesTab);
            tabs.Add(documentsTab);

            if (equipmentListTabs == null)
            {
                equipmentListTabs = new List<RoomTemplateEquipmentListWrapper>();
                foreach (var child in creator.Get())
                {
                    if (currentUserPermission.CanSeeEquipmentList(child.EquipmentListType))
                    {
                        equipmentListTabs.Add(child);
                    }
                }
            }
            
            if (entity?.TemplateType == "E")
            {
                // Type "E" shows only the wrapper whose Id equals the template's
                // EquipmentListTypeId, or none if the user may not see it; "R" gets no
                // equipment-list tabs and other types get all visible ones.
                var tab = equipmentListTabs.Where(i => i.EquipmentListId == entity.EquipmentListTypeId).AsList();
                AddEquipmentListTabsInOrder(tabs, tab);
            }
            else if (entity?.TemplateType != "R")
            {
                AddEquipmentListTabsInOrder(tabs, equipmentListTabs);
            }

            Tabs = tabs;
            TabsLoaded?.Invoke(this, EventArgs.Empty);
        }
    }
}
