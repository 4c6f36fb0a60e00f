/*
 * Converts a cached window layout of flags, groups, group elements and fields into attribute
 * definitions for dynamic GUI data, and maps those definitions back to fields and data items.
 * BuildDynamicDataAttributes walks the four levels in nested order and emits one definition per
 * field. Each definition binds the field to a value column of the data type, chosen by field type,
 * and is tagged with the four numbers that locate the field. Control type and group label are then
 * overridden. GetProperty finds such a definition on a mapper by field Id, and GetDynGuiData
 * fetches the data item an item holds for one of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Infrastructure;
using Infrastructure.DynGUI;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.ORM.Relations;
using Infrastructure.Property.Model;


namespace Domain.DynGui
{
    public static class ItemPropertyMapperDynamicGuiExtensions
    {
        /// <summary>
        /// Results follow cache order: flag, then group, then element, then field. A null cache
        /// yields an empty list, not an exception.
        /// </summary>
        public static IList<AttributeDefinition> BuildDynamicDataAttributes<TItem, TDynGuiData>(
            this WindowCache cache, Func<IFlagDefinition, GroupCache, FormattableString> groupLabelFunc,
            string foreignKey, Func<FieldCache, string> customStringId = null, string publicId = null)
            where TItem : DbParametricItem, new()
            where TDynGuiData : DynGuiData, new()
        {
            var result = new List<AttributeDefinition>();
            if (cache == null)
            {
                return result;
            }
            foreach (var flag in cache.Flags)
            {
                foreach (var group in flag.Groups)
                {
                    foreach (var element in @group.GroupElements)
                    {
                        foreach (var field in element.Fields)
                        {
                            // The four static values store the field's flag, group, element and
                            // field numbers on each data row, so every definition addresses
                            // exactly one field row. The same foreign key and public relation id
                            // go to every definition.
                            var itemBuilder = new DynGuiAttributeDefinition<TItem, TDynGuiData>(element, field)
                                .WithPublicRelationId(publicId)
                                .Label(field.GroupAndElementLabel.ToFormattableOrEmpty())
                                .LongLabel(field.FieldFlagName.ToFormattableOrEmpty())
                                .AddStaticValue(x => x.FlagNo, field.FlagNo)
                                .AddStaticValue(x => x.GroupNo, field.GroupNo)
                                .AddStaticValue(x => x.GroupElementNo, field.GroupElementNo)
                                .AddStaticValue(x => x.FieldNo, field.FieldNo)
                                .ForeignKey(foreignKey);
                            if (customStringId != null)
                            {
                                itemBuilder.CustomStringId(customStringId(field));
                            }

                            // Picks the data column that holds the value. Picture, Document and
                            // Separator fields hit continue, which here moves on to the next
                            // field, so they get no definition at all. An unlisted type throws and
                            // stops the whole build.
                            switch (field.Type)
                            {
                                case FieldDataType.Bool:
                                    itemBuilder.WrappedValue(x => x.LogicValue);
                                    break;
                                case FieldDataType.Char:
                                case FieldDataType.FormattedString:
                                case FieldDataType.Info:
                                    itemBuilder.WrappedValue(x => x.TextValue);
                                    break;
                                case FieldDataType.Numeric:
                                    itemBuilder.WrappedValue(x => x.NumericValue);
                                    itemBuilder.WrappedUnitType(field.UnitType);
                                    // Precision comes from the field's GuiText: for example a
                                    // GuiText of "{5}" gives 5 digits and 2 decimals, and text
                                    // with no pattern gives 7 and 2.
                                    var defaults = NumericElementDefaultRules.GetDefaults(field);
                                    itemBuilder.WrappedNumericPrecision(defaults.NumberOfDigits, defaults.Decimals);
                                    break;
                                case FieldDataType.Enum:
                                    itemBuilder.WrappedValue(x => x.TextValue);
                                    break;
                                case FieldDataType.Html:
                                    itemBuilder.WrappedValue(x => x.HtmlValue);
                                    break;
                                case FieldDataType.Picture:
                                    continue;
                                case FieldDataType.Document:
                                    continue;
                                case FieldDataType.Separator:
                                    continue;
                                default:
                                    throw new InvalidOperationException($"Unknown field.Type: {field.Type}");
                            }

                            var dynamicField = itemBuilder.GetAttributeDefinition();

                            // Bool and Info fields are not listed here and keep whatever control
                            // type the builder chose.
                            switch (field.Type)
                            {
                                case FieldDataType.Enum:
                                    // GuiNumber 6 selects the BadCheckbox control and any other
                                    // value selects Checkbox. The choices come from the field's
                                    // DataEnum, and GuiLogic decides whether an empty choice is
                                    // offered.
                                    dynamicField.OverrideControlType(field.GuiNumber == 6 ? ControlType.BadCheckbox : ControlType.Checkbox);
                                    dynamicField.OverrideValueChoices(field.DataEnum);
                                    dynamicField.OverrideIncludeEmptyValueChoice(field.GuiLogic);
                                    break;
                                case FieldDataType.Numeric:
                                    dynamicField.OverrideControlType(ControlType.Numeric);
                                    break;
                                case FieldDataType.Char:
                                    dynamicField.OverrideControlType(ControlType.Text);
                                    dynamicField.OverrideAttributeType(new AttributeType(
                                        AttributeStorageType.Character, AttributeDataType.Text));
                                    break;
                                case FieldDataType.FormattedString:
                                    dynamicField.OverrideControlType(ControlType.TextArea);
                                    dynamicField.OverrideHeight(field.Height);
                                    break;
                                case FieldDataType.Html:
                                    dynamicField.OverrideControlType(ControlType.WysiwygTextArea);
                                    dynamicField.OverrideHeight(field.Height);
                                    break;
                            }

                            // groupLabelFunc runs once per field, not once per group, and is given
                            // the same flag and group for every field inside that group.
                            dynamicField.OverrideAttributeGroup(groupLabelFunc(flag, @group));
                            result.Add(dynamicField);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns null for a null field or when no definition matches. Definitions whose dynamic
        /// field is not a FieldCache are skipped before the cast, and the first Id match wins.
        /// </summary>
        public static AttributeDefinition GetProperty(
            this IItemPropertyMapper mapper, FieldCache forDynamicGuiFieldCache)
        {
            if (forDynamicGuiFieldCache == null)
            {
                return null;
            }
            return mapper.GetAllProperties().FirstOrDefault(def =>
                def.IsDynGui() &&
                def.GetDynGuiFieldDefinition() is FieldCache &&
                ((FieldCache)def.GetDynGuiFieldDefinition()).Id == forDynamicGuiFieldCache.Id);
        }

        public static DynGuiData GetDynGuiData(
            this DbParametricItem forItem, IAttributeDefinition definition)
        {
            if (!definition.IsDynGui())
            {
                throw new ArgumentException("Attribute definition is not a dynamic gui attribute");
            }
            // Treats a dynamic GUI definition as a RelatedDbAttributeDefinitionProxy whose related
            // definition is an IDynGuiAttributeDefinition; any other shape throws
            // InvalidCastException here.
            var relation = (IDynGuiAttributeDefinition)((RelatedDbAttributeDefinitionProxy)definition).RelatedObjectDefinition;
            DbParametricItem dynGuiData;
            if (forItem.TryGetContainedItem(relation, out dynGuiData))
            {
                // Null comes back both when the item holds no related item and when the held item
                // is not a DynGuiData.
                return dynGuiData as DynGuiData;
            }
            return null;
        }
    }
}
