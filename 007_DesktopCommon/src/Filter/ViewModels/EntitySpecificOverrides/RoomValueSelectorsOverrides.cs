/*
 * Supplies custom filter value-selector views for Room attributes, chosen by StringId. Zone
 * mapping relations compared with Equal get a room-group multi-select drop-down, built only when
 * the StringId's numeric group type id matches a cached RoomGroupType. Level and classification
 * "or parents" attributes get relation selection views over newly created view models. Anything
 * else returns false with a null selector.
 */
using Desktop.Common.Filter.ViewModels.ValueSelectors;
using Desktop.Common.Filter.Views.ValueSelectors;
using Domain;
using IItemCache = Domain.Services.IItemCache;
using Domain.Services.Filter;
using Infrastructure.ORM.Attribute;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace Desktop.Common.Filter.ViewModels.EntitySpecificOverrides
{
    public class RoomValueSelectorsOverrides : IValueSelectorOverrides
    {
        private readonly Func<RoomLevelSelectionViewModel> roomLevelSelectionVm;
        private readonly Func<RoomClassificationSelectionViewModel> roomClassificationSelectionVm;
        private readonly IItemCache itemCache;

        public RoomValueSelectorsOverrides(Func<RoomLevelSelectionViewModel> roomLevelSelectionVm, Func<RoomClassificationSelectionViewModel> roomClassificationSelectionVm, IItemCache itemCache)
        {
            this.roomLevelSelectionVm = roomLevelSelectionVm;
            this.roomClassificationSelectionVm = roomClassificationSelectionVm;
            this.itemCache = itemCache;
        }

        public bool OverridesType(Type type)
        {
            // Only the exact Room type matches; RoomOrDeletedRoom is handled separately.
            return type == typeof(Room);
        }

        public bool TryGetOverride(AttributeDefinition attributeDefinition, OperatorIndex operatorIndex, out IValueSelector valueSelector)
        {
            if(attributeDefinition is DbRelationAttributeDefinition relationAttributeDefinition)
            {
                // Ordinal, case-sensitive prefix and suffix test, for example
                // "zone_room_map_4_zone_id_prop", and only for Equal. A null selector from the
                // lookup makes the method return false without the later checks.
                if(relationAttributeDefinition.StringId.StartsWith("zone_room_map_", StringComparison.Ordinal) &&
                   relationAttributeDefinition.StringId.EndsWith("_zone_id_prop", StringComparison.Ordinal) &&
                   operatorIndex == OperatorIndex.Equal)
                {
                    valueSelector = GetRoomGroupValueSelector(relationAttributeDefinition);
                    return valueSelector != null;
                }
            }

            if(attributeDefinition is DbAttributeDefinition dbAttributeDefinition)
            {
                if(dbAttributeDefinition.StringId == "level_or_parents")
                {
                    valueSelector = new RelationValueSelectionView
                    {
                        DataContext = roomLevelSelectionVm()
                    };

                    return true;
                }

                // Matches ids such as "ce2_id_or_parents" regardless of case. The view model
                // derives its classification type from the StringId before it is set as the
                // DataContext.
                if(dbAttributeDefinition.StringId.StartsWith("ce", StringComparison.OrdinalIgnoreCase) &&
                   dbAttributeDefinition.StringId.EndsWith("_id_or_parents", StringComparison.OrdinalIgnoreCase))
                {
                    var viewModel = roomClassificationSelectionVm();
                    viewModel.FindClassificationTypeFromStringId(dbAttributeDefinition.StringId);

                    valueSelector = new RelationValueSelectionView
                    {
                        DataContext = viewModel
                    };

                    return true;
                }
            }

            valueSelector = null;
            return false;
        }

        /// <summary>
        /// The first digit run in the StringId is the group type id, so
        /// "zone_room_map_4_zone_id_prop" yields 4. If extraction or conversion throws, or no
        /// cached RoomGroupType has that id, the result is null.
        /// </summary>
        private IValueSelector GetRoomGroupValueSelector(DbRelationAttributeDefinition definition)
        {
            int roomGroupTypeId;
            try
            {
                var groupIdValue = new Regex(@"\d+").Match(definition.StringId).Value;
                roomGroupTypeId = Convert.ToInt32(groupIdValue);
            }
            catch(Exception)
            {
                return null;
            }

            var roomGroupType = itemCache.Items<RoomGroupType>().FirstOrDefault(groupType => groupType.Id == roomGroupTypeId);
            if(roomGroupType == null)
            {
                return null;
            }

            var vm = new RoomGroupValueSelector(new RoomGroupViewModelProvider(itemCache, roomGroupTypeId));
            return new MultiSelectDropDownValueSelectView { DataContext = vm };
        }
    }
}
