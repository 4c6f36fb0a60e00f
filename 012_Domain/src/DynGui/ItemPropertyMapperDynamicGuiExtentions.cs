/*
 * Turns the dynamic GUI's cached structure into ORM attribute definitions, and looks up those
 * definitions and their data again later. The builder walks the WindowCache from flags to groups
 * to group elements to fields. For each field it creates one attribute definition that points to a
 * TDynGuiData row, keyed by flag, group, element and field numbers. It picks the value column and
 * the control settings from the field's data type. The two extension methods go the other way:
 * from a cached field back to a mapper's attribute, and from an attribute to an item's contained
 * DynGuiData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure;
using Infrastructure.DynGUI;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.ORM.Relations;
using Infrastructure.Property.Model;

namespace Domain.DynGui
{
    public static class ItemPropertyMapperDynamicGuiExtentions
    {
        /// <summary>
        /// Returns a flat list in cache order. A field with type None, BrickCalculator or
        /// BrickCalculatorOld adds nothing, so the list can be shorter than the number of fields.
        /// An empty cache gives an empty list.
        /// </summary>
        public static IList<AttributeDefinition> BuildDynamicDataAttributes<TItem, TDynGuiData>(WindowCache cache, Func<IFlagDefinition, GroupCache, string> groupLabelFunc, string foreignKey, Func<FieldCache, string> customStringId = null)
            where TItem : DbParametricItem, new() where TDynGuiData : DynGuiData, new()
        {
            var attributeDefinitions = new List<AttributeDefinition>();
            foreach (var flag in cache.Flags)
            {
                foreach (var group in flag.Groups)
                {
                    foreach (var groupElement in group.GroupElements)
                    {
                        foreach (var field in groupElement.Fields)
                        {
                            // The four static values name the exact TDynGuiData row that holds
                            // this field's value. The foreign key column is named by the caller
                            // and typed as int.
                            var related = new DynGuiAttributeDefinition<TItem, TDynGuiData>(groupElement, field)
                                .Label(field.GroupAndElementLabel).LongLabel(field.FieldFlagNameWithoutDatatypeInfo)
                                .AddStaticValue(x => x.FlagNo, field.FlagNo)
                                .AddStaticValue(x => x.GroupNo, field.GroupNo)
                                .AddStaticValue(x => x.ElementNo, field.GroupElementNo)
                                .AddStaticValue(x => x.FieldNo, field.FieldNo)
                                .ForeignKey(new DbValueAttributeDefinitionBuilder<TDynGuiData>(foreignKey).WithAttributeType(AttributeType.Int()).Build());

                            // Used only when the caller provides the delegate. Otherwise the
                            // definition keeps its default string id.
                            if (customStringId != null)
                            {
                                related.CustomStringId(customStringId(field));
                            }

                            // Chooses the TDynGuiData column that stores the value. For example, a
                            // Number field is stored in NumericValue and carries its UnitType. A
                            // Path field shares TextValue with Enum and Date fields.
                            switch (field.Type)
                            {
                                case FieldDataType.Enum:
                                case FieldDataType.Date:
                                case FieldDataType.OracleServerProperty:
                                case FieldDataType.Path:
                                    related.WrappedValue(x => x.TextValue);
                                    break;
                                case FieldDataType.Html:
                                    related.WrappedValue(x => x.HtmlValue);
                                    break;
                                case FieldDataType.Number:
                                    related.WrappedValue(x => x.NumericValue).WrappedUnitType(field.UnitType);
                                    break;
                                case FieldDataType.Logic:
                                    related.WrappedValue(x => x.LogicValue);
                                    break;
                                case FieldDataType.None:
                                case FieldDataType.BrickCalculator:
                                case FieldDataType.BrickCalculatorOld:
                                    // Inside a switch, continue moves on to the next field in the
                                    // foreach loop. The field gets no attribute definition and no
                                    // attribute group.
                                    continue;
                                default:
                                    // Any field type not listed here stops the whole build with an
                                    // exception, instead of skipping that field.
                                    throw new ArgumentOutOfRangeException();
                            }

                            // Read only after WrappedValue has been set, so the definition already
                            // points at the chosen value column.
                            var valueAttributeDefinition = related.GetAttributeDefinition();

                            // Path and Logic fields are missing from this switch, so they keep
                            // whatever control type the definition has by default.
                            switch (field.Type)
                            {
                                case FieldDataType.Enum:
                                    // A GuiNumber of 6 gives a drop-down. Any other value gives a
                                    // choice control. GuiLogic decides whether an empty choice is
                                    // offered.
                                    valueAttributeDefinition.ControlType = field.GuiNumber == 6 ? ControlType.DropDown : ControlType.Choice;
                                    valueAttributeDefinition.ValueChoices = field.DataEnum;
                                    valueAttributeDefinition.IncludeEmptyValueChoice = field.GuiLogic;
                                    break;
                                case FieldDataType.Number:
                                    {

                                        valueAttributeDefinition.ControlType = ControlType.Number;
                                        // The digit count and the number of decimals come from
                                        // NumericElementDefaultRules, based on the field.
                                        var defaults = NumericElementDefaultRules.GetDefaults(field);
                                        valueAttributeDefinition.NumberOfDigits = defaults.NumberOfDigits;
                                        valueAttributeDefinition.Precision = defaults.Decimals;
                                        break;
                                    }
                                case FieldDataType.Date:
                                    {
                                        valueAttributeDefinition.ControlType = ControlType.DateTime;
                                        break;
                                    }
                                case FieldDataType.OracleServerProperty:
                                    {
                                        valueAttributeDefinition.ControlType = ControlType.LongString;
                                        valueAttributeDefinition.Height = field.Height;
                                        break;
                                    }
                                case FieldDataType.Html:
                                    {
                                        valueAttributeDefinition.ControlType = ControlType.Html;
                                        valueAttributeDefinition.Height = field.Height;
                                        break;
                                    }
                            }

                            // All fields of the same flag and group get the same group label from
                            // the caller's function.
                            valueAttributeDefinition.AttributeGroup = groupLabelFunc(flag, group);
                            attributeDefinitions.Add(valueAttributeDefinition);
                        }
                    }
                }
            }

            return attributeDefinitions;
        }

        /// <summary>
        /// Returns null both when the field is null and when no attribute matches. The match
        /// compares FieldCache Id values, not object references. Definitions whose dynamic GUI
        /// field is not a FieldCache are skipped.
        /// </summary>
        public static AttributeDefinition GetProperty(this IItemPropertyMapper mapper, FieldCache forDynamicGuiFieldCache)
        {
            if (forDynamicGuiFieldCache == null)
            {
                return null;
            }

            // Takes the first match from GetAllProperties. If more than one dynamic GUI attribute
            // had the same field Id, only the first would be returned.
            return mapper.GetAllProperties().FirstOrDefault(def => def.IsDynGui() && def.GetDynGuiFieldDefinition() is FieldCache && ((FieldCache)def.GetDynGuiFieldDefinition()).Id == forDynamicGuiFieldCache.Id);
        }

        public static DynGuiData GetDynGuiData(this DbParametricItem forItem,
            AttributeDefinition definition)
        {
            // A definition that is not dynamic GUI is treated as a caller error, not as "no data".
            if (!definition.IsDynGui())
            {
                throw new ArgumentException("Attribute definition is not a dynamic gui attribute");
            }
            // The definition must be a RelatedDbAttributeDefinitionProxy whose related object
            // definition is an IDynGuiAttributeDefinition. Otherwise the cast throws
            // InvalidCastException.
            var dynGuiAttributeDefinition = (IDynGuiAttributeDefinition)((RelatedDbAttributeDefinitionProxy)definition).RelatedObjectDefinition;
            if (!forItem.HasContainedItem(dynGuiAttributeDefinition))
            {
                return null;
            }
            // The as cast returns null when the contained item is not a DynGuiData. Callers
            // therefore get null both when there is no row and when the type is wrong.
            return forItem.GetContainedItem(dynGuiAttributeDefinition) as DynGuiData;

        }
    }
}
