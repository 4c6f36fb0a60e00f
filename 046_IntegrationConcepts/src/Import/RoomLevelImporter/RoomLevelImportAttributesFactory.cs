/*
 * Describes which room level attributes an import can read, how they are grouped, and which ones
 * can identify existing levels for update. The constructor builds a map of two attributes: a
 * static parent full number column passed through unvalidated and unconverted, and the designed
 * gross area with its own labels. Build returns that same map. The group methods lay out rows for
 * parent mapping, general marks, planned areas and designed areas, adding each property through
 * AddIfExists. No dynamic data attributes are offered.
 */
using Domain;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Preferences;
using Integration.Concepts.Import.ValueConverters;
using Integration.Concepts.Import.Validators;
using Languages;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Integration.Concepts.Import.RoomLevelImporter
{
    public class RoomLevelImportAttributesFactory: ImportAttributesFactoryBase<RoomLevel>, IExcelAttributeProvider
    {
        /// <summary>
        /// String id of the static parent column; BuildParentLevelGroup looks it up in the map by
        /// this key.
        /// </summary>
        public const string ParentLevelFullNumber = "parent_level_full_number";
        public const string ParentLevelNumberPrefix = "parent_level_number_";

        private readonly IItemPropertyMapper<RoomLevel> propertyMapper;
        private readonly IItemPropertyMapperAttributeDescriptorBuilder<RoomLevel> descriptorBuilder;
        private readonly ImportAttributeUtils utils;
        /// <summary>
        /// Filled once by DoBuildCustom and handed out unchanged by Build.
        /// </summary>
        private Dictionary<string, IImportAttribute> importAttributeMap;

        public RoomLevelImportAttributesFactory(IItemPropertyMapper<RoomLevel> propertyMapper,
            IItemPropertyMapperAttributeDescriptorBuilder<RoomLevel> descriptorBuilder,
            ImportAttributeUtils utils)
        {
            this.propertyMapper = propertyMapper;
            this.descriptorBuilder = descriptorBuilder;
            this.utils = utils;
            // Called from the constructor, so the map exists before Build or any group method
            // reads it.
            DoBuildCustom();
        }

        /// <summary>
        /// False, matching the empty result of GetDynamicDataAttributesToUpdate.
        /// </summary>
        public bool ContainsDynamicData => false;

        /// <summary>
        /// Offers two keys for matching imported rows to existing levels, the database id and the
        /// full number, and returns the full number first.
        /// </summary>
        public IEnumerable<IImportAttribute> GetAttributesToUseAsKeyForUpdate(IEnumerable<AttributeDefinition> attributesToLoadEntitiesWith = null)
        {
            // Materialized once so both keys share the same list; a null argument stays null.
            var attrDefinitions = attributesToLoadEntitiesWith?.AsList();

            var roomFunctionIdAttributeDefinition = propertyMapper.GetDbProperty(o => o.Id);
            var roomFunctionIdImportAttribute =
                utils.GetKeyUpdateAttribute<RoomLevel>(
                    keyDef: roomFunctionIdAttributeDefinition,
                    attributesToLoadEntitiesWith: attrDefinitions,
                    entityLabelFormat: Language.Get("LANG_ROOM_FUNCTION"),
                    attributeLabelShortFormat: roomFunctionIdAttributeDefinition.LabelFormat,
                    attributeLabelLongFormat: descriptorBuilder.GetAttributeDescriptorForAttributeDefinition(roomFunctionIdAttributeDefinition).ExtendedLabelNoGroupContext.ToFormattable());

            var fullNumberAttributeDefinition = propertyMapper.GetDbProperty(o => o.FullNumber);
            var fullNumberImportAttribute =
                utils.GetKeyUpdateAttribute<RoomLevel>(
                    keyDef: fullNumberAttributeDefinition,
                    attributesToLoadEntitiesWith: attrDefinitions,
                    entityLabelFormat: Language.Get("LANG_FULL_NUMBER"),
                    attributeLabelShortFormat: fullNumberAttributeDefinition.LabelFormat,
                    attributeLabelLongFormat: descriptorBuilder.GetAttributeDescriptorForAttributeDefinition(fullNumberAttributeDefinition).ExtendedLabelNoGroupContext.ToFormattable());

            return new List<IImportAttribute> { fullNumberImportAttribute, roomFunctionIdImportAttribute };
        }

        public IEnumerable<ImportAttributesGroup> GetRegularAttributesToUpdate()
        {
            var groups = new List<ImportAttributesGroup>();
            // Parent mapping comes first, then the general, planned area and designed area groups.
            groups.Add(BuildParentLevelGroup());
            groups.Add(BuildGeneralGroup());
            groups.Add(BuildPlannedAreasGroup());
            groups.Add(BuildDesignedAreasGroup());
            return groups;
        }

        public IEnumerable<ImportAttributesGroup> GetDynamicDataAttributesToUpdate()
        {
            return Enumerable.Empty<ImportAttributesGroup>();
        }

        protected sealed override IReadOnlyDictionary<string, IImportAttribute> Build()
        {
            return importAttributeMap;
        }

        private void DoBuildCustom()
        {
            importAttributeMap = new Dictionary<string, IImportAttribute>(StringComparer.Ordinal);

            var parentLevelFullNumberAttribute =
                new ImportAttribute(
                    attributeDefinition: new StaticAttributeDefinition(ParentLevelFullNumber, Language.Get("LANG_FULL_FUNCTION_NUMBER"), new AttributeType(AttributeDataType.String), false),
                    validator: new NonValidator(),
                    converter: new NonValueConverter());
            // The map key is StringId, which must equal ParentLevelFullNumber for the lookup in
            // BuildParentLevelGroup to succeed.
            importAttributeMap.Add(parentLevelFullNumberAttribute.StringId, parentLevelFullNumberAttribute);

            // The designed gross area is resolved by property id through a recursive lookup.
            var attrDefinition = propertyMapper.GetPropertyRecursiveById(RoomLevelMapper.DesignedGrossAreaPropertyId);
            // Values are checked against the property's own definition and stored unconverted,
            // with both labels replaced by the designed gross label.
            var areaAttribute = new ImportAttribute(attrDefinition, new BasicAttributeImportValidator(attrDefinition), new NonValueConverter())
            {
                LabelShortFormat = Language.Get("LANG_DESIGNED_GROSS"),
                LabelLongFormat = Language.Get("LANG_DESIGNED_GROSS")
            };
            importAttributeMap.Add(areaAttribute.StringId, areaAttribute);
        }

        private ImportAttributesGroup BuildParentLevelGroup()
        {
            // Throws KeyNotFoundException if the parent attribute is missing from the map.
            var rowParentLevelFullNumberAttribute =new ImportAttributesRow(importAttributeMap[ParentLevelFullNumber]);
            var rows = new List<ImportAttributesRow> { rowParentLevelFullNumberAttribute };
            // The same row is both the group's only row and its FullNumberRow, so consumers can
            // reach it directly.
            return new RoomLevelParentImportAttributesGroup(Language.GetLang("LANG_FUNCTION_LEVEL_MAPPING"), rows, rowParentLevelFullNumberAttribute);
        }

        private ImportAttributesGroup BuildGeneralGroup()
        {
            IList<ImportAttributesRow> groupRows = new List<ImportAttributesRow>();
            // Rows come in the order Number, Name, Color, and properties the mapper lacks are left
            // to AddIfExists.
            AddIfExists(propertyMapper.GetProperty(o => o.Number), groupRows);
            AddIfExists(propertyMapper.GetProperty(o => o.Name), groupRows);
            AddIfExists(propertyMapper.GetProperty(o => o.Color), groupRows);

            return new ImportAttributesGroup(Language.GetLang("LANG_GENERAL_MARKS"), groupRows);
        }

        private ImportAttributesGroup BuildPlannedAreasGroup()
        {
            IList<ImportAttributesRow> groupRows = new List<ImportAttributesRow>();
            // Net area, gross area and gross-net factor, in that order.
            AddIfExists(propertyMapper.GetPropertyRecursiveById(RoomLevelMapper.NetAreaPropertyId), groupRows);
            AddIfExists(propertyMapper.GetPropertyRecursiveById(RoomLevelMapper.GrossAreaPropertyId), groupRows);
            AddIfExists(propertyMapper.GetProperty(o => o.GrossNetFactor), groupRows);
            return new ImportAttributesGroup(Language.GetLang("LANG_PLANNED_AREAS_ON_FUNCTIONS"), groupRows);
        }

        private ImportAttributesGroup BuildDesignedAreasGroup()
        {
            IList<ImportAttributesRow> groupRows = new List<ImportAttributesRow>();
            AddIfExists(propertyMapper.GetProperty(o => o.DesignedGrossArea), groupRows);
           
            return new ImportAttributesGroup(Language.GetLang("LANG_DESIGNED_AREAS"), groupRows);
        }
    }
}
