/*
 * Supplies custom filter value-selector views for Occurrence attributes, chosen by the attribute
 * definition's StringId and, for relation attributes, by the operator. Each match builds a new
 * view whose DataContext comes from one of the injected factory delegates, so selectors share no
 * view model. Room-group relations are handled by parsing a room group type id out of the
 * StringId. That id is checked against the item cache before a multi-select drop-down is built.
 * Returning false with a null selector signals that no override applies.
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
    public class OccurrenceValueSelectorOverrides : IValueSelectorOverrides
    {
        /// <summary>
        /// Each delegate creates a fresh view model per call; the item cache is used only for room
        /// group lookups.
        /// </summary>
        private readonly Func<ResponsibilityTypeValueSelector> createResponsibilityMultiSelectVm;
        private readonly Func<BudgetGroupValueSelector> createBudgetGroupMultiSelectVm;
        private readonly Func<TenderGroupValueSelector> createTenderGroupMultiSelectVm;
        private readonly Func<EquipmentListTypeSelector> createEquipmentListTypeMultiSelectVm;
        private readonly Func<RoomLevelSelectionViewModel> roomLevelSelectionVm;
        private readonly Func<ArticleLevelSelectionViewModel> articleLevelSelectionVm;
        private readonly Func<OccurrenceClassificationSelectionViewModel> occurrenceClassificationSelectionVm;
        private readonly IItemCache itemCache;

        public OccurrenceValueSelectorOverrides(Func<ResponsibilityTypeValueSelector> createResponsibilityMultiSelectVm,
                                                Func<BudgetGroupValueSelector> createBudgetGroupMultiSelectVm,
                                                Func<TenderGroupValueSelector> createTenderGroupMultiSelectVm,
                                                Func<EquipmentListTypeSelector> createEquipmentListTypeMultiSelectVm,
                                                Func<RoomLevelSelectionViewModel> roomLevelSelectionVm,
                                                Func<ArticleLevelSelectionViewModel> articleLevelSelectionVm,
                                                Func<OccurrenceClassificationSelectionViewModel> occurrenceClassificationSelectionVm,
                                                IItemCache itemCache)
        {
            this.createResponsibilityMultiSelectVm = createResponsibilityMultiSelectVm;
            this.createBudgetGroupMultiSelectVm = createBudgetGroupMultiSelectVm;
            this.createTenderGroupMultiSelectVm = createTenderGroupMultiSelectVm;
            this.createEquipmentListTypeMultiSelectVm = createEquipmentListTypeMultiSelectVm;
            this.roomLevelSelectionVm = roomLevelSelectionVm;
            this.articleLevelSelectionVm = articleLevelSelectionVm;
            this.occurrenceClassificationSelectionVm = occurrenceClassificationSelectionVm;
            this.itemCache = itemCache;
        }

        /// <summary>
        /// Only the exact Occurrence type matches; subclasses are not overridden.
        /// </summary>
        public bool OverridesType(Type type)
        {
            return type == typeof(Occurrence);
        }

        /// <summary>
        /// Relation attributes are checked first, by prefix and only for the Equal operator. A
        /// relation definition that matches none of the prefixes falls through to the
        /// DbAttributeDefinition checks below. Prefix tests are ordinal and case-sensitive.
        /// </summary>
        public bool TryGetOverride(AttributeDefinition attributeDefinition, OperatorIndex operatorIndex, out IValueSelector valueSelector)
        {
            if(attributeDefinition is DbRelationAttributeDefinition relationAttributeDefinition)
            {
                if(relationAttributeDefinition.StringId.StartsWith("article_id_responsibility_prop", StringComparison.Ordinal) &&
                   operatorIndex == OperatorIndex.Equal)
                {
                    valueSelector = new MultiSelectDropDownValueSelectView
                    {
                        DataContext = createResponsibilityMultiSelectVm()
                    };

                    return true;
                }

                if(relationAttributeDefinition.StringId.StartsWith("article_id_budget_group_prop", StringComparison.Ordinal) &&
                   operatorIndex == OperatorIndex.Equal)
                {
                    valueSelector = new MultiSelectDropDownValueSelectView
                    {
                        DataContext = createBudgetGroupMultiSelectVm()
                    };

                    return true;
                }

                if(relationAttributeDefinition.StringId.StartsWith("article_id_tender_id_prop", StringComparison.Ordinal) &&
                   operatorIndex == OperatorIndex.Equal)
                {
                    valueSelector = new MultiSelectDropDownValueSelectView
                    {
                        DataContext = createTenderGroupMultiSelectVm()
                    };

                    return true;
                }

                if(relationAttributeDefinition.StringId.StartsWith("equipment_list_type_id_prop", StringComparison.Ordinal) &&
                   operatorIndex == OperatorIndex.Equal)
                {
                    valueSelector = new MultiSelectDropDownValueSelectView
                    {
                        DataContext = createEquipmentListTypeMultiSelectVm()
                    };

                    return true;
                }

                // Matches zone mappings reached through the occurrence's room, for example
                // "room_id_zone_room_map_7_zone_id_prop". Here a null selector returns false at
                // once, with no later check tried.
                if(relationAttributeDefinition.StringId.StartsWith("room_id_zone_room_map_", StringComparison.Ordinal) &&
                   relationAttributeDefinition.StringId.EndsWith("_zone_id_prop", StringComparison.Ordinal) &&
                   operatorIndex == OperatorIndex.Equal)
                {
                    valueSelector = GetRoomGroupValueSelector(relationAttributeDefinition);
                    return valueSelector != null;
                }
            }

            if(attributeDefinition is DbAttributeDefinition dbAttributeDefinition)
            {
                // The level checks compare the whole StringId exactly. The classification check
                // below matches by a case-insensitive prefix and suffix.
                if(dbAttributeDefinition.StringId == "room_id_level_or_parents")
                {
                    valueSelector = new RelationValueSelectionView
                    {
                        DataContext = roomLevelSelectionVm()
                    };

                    return true;
                }

                if(dbAttributeDefinition.StringId == "article_id_level_id_or_parents")
                {
                    valueSelector = new RelationValueSelectionView
                    {
                        DataContext = articleLevelSelectionVm()
                    };

                    return true;
                }

                // Catches any "ce…_id_or_parents" id, for example "CE3_id_or_parents". The view
                // model is told the StringId so it can work out which classification type to show
                // before being bound to the view.
                if(dbAttributeDefinition.StringId.StartsWith("ce", StringComparison.OrdinalIgnoreCase) &&
                   dbAttributeDefinition.StringId.EndsWith("_id_or_parents", StringComparison.OrdinalIgnoreCase))
                {
                    var viewModel = occurrenceClassificationSelectionVm();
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
        /// Takes the first run of digits in the StringId as the room group type id;
        /// "room_id_zone_room_map_7_zone_id_prop" gives 7. Any failure to extract or convert the
        /// number, including a run too long for an int, yields null. So does an id that no cached
        /// RoomGroupType has. Otherwise a new RoomGroupValueSelector over a provider for that id is
        /// wrapped in a multi-select drop-down.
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
