/*
 * Supplies custom filter value-selector views for RoomOrDeletedRoom attributes, chosen by
 * StringId. Zone mapping relations compared with Equal get a room-group multi-select drop-down,
 * built only when the numeric group type id in the StringId names a cached RoomGroupType. Level
 * and classification "or parents" attributes get relation selection views over fresh view models.
 * Any other attribute returns false with a null selector.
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
    public class RoomOrDeletedRoomValueSelectorsOverrides : IValueSelectorOverrides
    {
        private readonly Func<RoomLevelSelectionViewModel> roomLevelSelectionVm;
        private readonly Func<RoomClassificationSelectionViewModel> roomClassificationSelectionVm;
        private readonly IItemCache itemCache;

        public RoomOrDeletedRoomValueSelectorsOverrides(Func<RoomLevelSelectionViewModel> roomLevelSelectionVm,
                                                        Func<RoomClassificationSelectionViewModel> roomClassificationSelectionVm,
                                                        IItemCache itemCache)
        {
            this.roomLevelSelectionVm = roomLevelSelectionVm;
            this.roomClassificationSelectionVm = roomClassificationSelectionVm;
            this.itemCache = itemCache;
        }

        public bool OverridesType(Type type)
        {
            // Only the exact RoomOrDeletedRoom type matches; the Room entity has its own overrides
            // class.
            return type == typeof(RoomOrDeletedRoom);
        }

        public bool TryGetOverride(AttributeDefinition attributeDefinition, OperatorIndex operatorIndex, out IValueSelector valueSelector)
        {
            if(attributeDefinition is DbRelationAttributeDefinition relationAttributeDefinition)
            {
                // Unlike the occurrence version, the ids here start directly with
                // "zone_room_map_", for example "zone_room_map_4_zone_id_prop". A failed group
                // lookup returns false without trying the checks below.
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

                // A case-insensitive "ce" prefix with an "_id_or_parents" suffix selects a
                // classification view. The view model resolves its classification type from the
                // StringId before binding.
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
        /// The first digit run in the StringId becomes the group type id;
        /// "zone_room_map_4_zone_id_prop" gives 4. Conversion failures and ids absent from the item
        /// cache both return null.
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
