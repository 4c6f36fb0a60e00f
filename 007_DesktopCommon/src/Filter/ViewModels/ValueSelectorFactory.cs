/*
 * Picks the input control used to enter a filter value for an attribute. Entity-specific override
 * sets get the first chance. After that the attribute's display control type, and for numbers its
 * filter data type, decide which view is returned, with a plain text box as the fallback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Filter.ViewModels.EntitySpecificOverrides;
using Desktop.Common.Filter.ViewModels.ValueSelectors;
using Desktop.Common.Filter.Views.ValueSelectors;
using Domain.Services.Filter;
using Infrastructure;
using Infrastructure.ORM.Attribute;
using Infrastructure.Property.Model;

namespace Desktop.Common.Filter.ViewModels
{
    public class ValueSelectorFactory
    {
        private readonly List<IValueSelectorOverrides> overrides;
        public ValueSelectorFactory(RoomValueSelectorsOverrides roomOverrides, ArticleValueSelectorOverrides articleOverrides, OccurrenceValueSelectorOverrides occurrenceOverrides,
            RoomOrDeletedRoomValueSelectorsOverrides roomOrDeletedRoomOverrides)
        {
            // Order matters: GetViewByAttributeType asks only the first set whose OverridesType
            // accepts the type.
            overrides = new List<IValueSelectorOverrides>
            {
                roomOverrides,
                articleOverrides,
                occurrenceOverrides,
                roomOrDeletedRoomOverrides,
            }; 
        }

        public IValueSelector GetViewByAttributeType(AttributeDefinition definition, OperatorIndex operatorIndex, Type type)
        {
            // Without an attribute definition there is no control type to go by, so free text is
            // used.
            if (definition == null) return new TextValueSelectorView();

            var overridesForType = overrides.FirstOrDefault(o => o.OverridesType(type));
            IValueSelector view;
            // Only the first matching override set is consulted; if it declines, later sets are
            // skipped and the control type switch decides.
            if (overridesForType != null && overridesForType.TryGetOverride(definition, operatorIndex, out view))
                return view;

            switch (definition.AsDisplayableAttributeDefinition().ControlType)
            {
                case ControlType.DropDown:
                    // A drop-down is used only for In and NotIn; every other operator gets a text
                    // box through the jump to the Text case.
                    if (operatorIndex != OperatorIndex.In && operatorIndex != OperatorIndex.NotIn)
                        goto case ControlType.Text;
                    return new DropDownValueSelectView(definition.AsDisplayableAttributeDefinition());
                case ControlType.CheckBox:
                    return new LogicValueSelectView();
                case ControlType.Text:
                case ControlType.None:
                case ControlType.Color:
                    return new TextValueSelectorView();
                case ControlType.Number:
                    return GetViewForNumberAttribute(definition);
                case ControlType.Date:
                    return new DateValueSelectorView();
                default:
                    return new TextValueSelectorView();
            }
        }

        /// <summary>
        /// Number fields split on the filter data type: integers get the whole-number box, decimal
        /// (percentages are decimal numbers) and money the two-decimal box, anything else text.
        /// </summary>
        private IValueSelector GetViewForNumberAttribute(AttributeDefinition definition)
        {
            // Here the filter data type, not the control type, separates integers from decimals
            // and money.
            var filterType = FilterOperator.FilterTypeFor(definition);
            switch (filterType)
            {
                case AttributeDataType.INTEGER:
                    return new IntegerValueSelectorView();
                case AttributeDataType.DECIMAL:
                case AttributeDataType.MONEY:
                    return new NumericValueSelectorView();
                default:
                    return new TextValueSelectorView();
            }
        }

    }
}
