/*
 * Builds the import attributes that map spreadsheet columns onto occurrences and arranges them
 * into groups for an update import. The constructor fills one string-keyed map with every
 * attribute: owner, priority, responsibility, classification and status codes, article and room
 * lookups, and the equipment list type and category. BuildCustom hands that same map to the base
 * class. The group builders never create attributes themselves; they recompute each property's
 * StringId and fetch the matching entry from the map. Key-for-update attributes are built fresh on
 * each call, and dynamic-data attributes are delegated to the shared utilities.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Integration.Concepts.Import.Validators;
using Integration.Concepts.Import.ValueConverters;

using Domain;
using Domain.Services;

using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;

using Languages;

namespace Integration.Concepts.Import.OccurrenceImporter
{
    /// <summary>
    /// Serves as both the attribute factory for occurrences and the spreadsheet attribute provider,
    /// so callers can ask it for key columns, regular groups and dynamic-data groups.
    /// </summary>
    public class OccurrenceImportAttributesFactory : OccurrenceImportAttributesFactoryBase, IExcelAttributeProvider
    {
        /// <summary>
        /// Passed to every lookup-style attribute so each one can resolve a cell value against
        /// stored items.
        /// </summary>
        private readonly ISqlExecuter sqlExecuter;
        private readonly ImportAttributeUtils utils;
        /// <summary>
        /// Supplies the classification types, status types and the current user's writable
        /// responsibilities; these decide how many classification and status attributes exist.
        /// </summary>
        private readonly IOccurrencePropertyMapperSettings mapperSettings;

        public OccurrenceImportAttributesFactory(IItemPropertyMapper<Occurrence> propertyMapper, IItemCache itemCache,
            ISqlExecuter sqlExecuter, ImportAttributeUtils utils, IOccurrencePropertyMapperSettings mapperSettings,
            IItemPropertyMapperAttributeDescriptorBuilder<Occurrence> descriptorBuilder)
            : base(propertyMapper, descriptorBuilder, itemCache)
        {
            // The mapper is also passed to the base constructor; this class keeps its own
            // reference and uses it for all property lookups.
            PropertyMapper = propertyMapper;
            ItemCache = itemCache;

            this.sqlExecuter = sqlExecuter;
            this.utils = utils;
            this.mapperSettings = mapperSettings;
            DescriptorBuilder = descriptorBuilder;

            // This call must stay after the field assignments above, because the builders it runs
            // read DescriptorBuilder, sqlExecuter and mapperSettings.
            DoBuildCustom();
        }

        protected IItemPropertyMapper<Occurrence> PropertyMapper { get; }
        protected IItemCache ItemCache { get; }
        protected IItemPropertyMapperAttributeDescriptorBuilder<Occurrence> DescriptorBuilder { get; }
        /// <summary>
        /// Always reports true, which marks this provider as one that also offers dynamic-data
        /// attributes.
        /// </summary>
        public bool ContainsDynamicData => true;
        /// <summary>
        /// Keyed by each attribute's StringId. It is filled once in DoBuildCustom, and every later
        /// map lookup depends on those keys.
        /// </summary>
        protected Dictionary<string, IImportAttribute> ImportAttributeMap { get; set; }


        /// <summary>
        /// Returns exactly two key attributes, the occurrence Id first and the classification
        /// number second, so a row can be matched to an existing occurrence by either one.
        /// </summary>
        public IEnumerable<IImportAttribute> GetAttributesToUseAsKeyForUpdate(IEnumerable<AttributeDefinition> attributesToLoadEntitiesWith = null)
        {
            // When no definitions are given, the null-conditional keeps this null, and null is
            // what goes to the utilities.
            IList<AttributeDefinition> attributesToLoadLookupChildren = attributesToLoadEntitiesWith?.AsList();

            // The null-forgiving operator means a missing Id mapping is not checked here; the next
            // statement dereferences the result directly.
            DbAttributeDefinition idAttribute = PropertyMapper.GetDbProperty<Occurrence, int>(o => o.Id)!;

            // Both key attributes take the occurrence language string as their entity label and
            // the descriptor's extended label without group context as their long label.
            IImportAttribute occurrenceIdKeyUpdateAttribute = utils.GetKeyUpdateAttribute<Occurrence>(idAttribute,
                attributesToLoadLookupChildren, Language.Get("LANG_OCCURRENCE"), idAttribute.LabelFormat,
                DescriptorBuilder.GetAttributeDescriptorForAttributeDefinition(idAttribute).ExtendedLabelNoGroupContext.ToFormattable());

            DbAttributeDefinition classificationNumberAttribute = PropertyMapper.GetDbProperty<Occurrence, string>(o => o.ClassificationNumber)!;

            IImportAttribute classificationNumberKeyUpdateAttribute = utils.GetKeyUpdateAttribute<Occurrence>(classificationNumberAttribute,
                attributesToLoadLookupChildren, Language.Get("LANG_OCCURRENCE"), classificationNumberAttribute.LabelFormat,
                DescriptorBuilder.GetAttributeDescriptorForAttributeDefinition(classificationNumberAttribute).ExtendedLabelNoGroupContext.ToFormattable());

            return new List<IImportAttribute>
            {
                occurrenceIdKeyUpdateAttribute,
                classificationNumberKeyUpdateAttribute,
            };
        }

        /// <summary>
        /// Groups are returned in a fixed order: connections, then general, then status. The
        /// general group is added even when it has no rows. The other two are added only when they
        /// have rows.
        /// </summary>
        public virtual IEnumerable<ImportAttributesGroup> GetRegularAttributesToUpdate()
        {
            IList<ImportAttributesGroup> groups = new List<ImportAttributesGroup>();

            ImportAttributesGroup connectionsGroup = BuildConnectionsGroup();
            // The base BuildConnectionsGroup always builds four rows, so this check only matters
            // when an override returns an empty group.
            if (connectionsGroup.Rows.Any())
                groups.Add(connectionsGroup);

            groups.Add(BuildGeneralGroup());

            ImportAttributesGroup statusGroup = BuildStatusGroup();
            if (statusGroup.Rows.Any())
                groups.Add(statusGroup);

            return groups;
        }

        public IEnumerable<ImportAttributesGroup> GetDynamicDataAttributesToUpdate()
        {
            // Only properties flagged as dynamic GUI properties are kept; this factory is passed
            // along as the provider for the resulting groups.
            List<AttributeDefinition> dynGuiProperties = PropertyMapper.GetAllProperties().Where(a => a.IsDynGui()).ToList();
            return utils.GetDynamicDataAttributesToUpdate<Occurrence>(dynGuiProperties, this);
        }

        /// <summary>
        /// Every attribute here comes from ImportAttributeMap. Entries read with the indexer throw
        /// KeyNotFoundException if the map lacks them.
        /// </summary>
        protected virtual ImportAttributesGroup BuildConnectionsGroup()
        {
            //article connections
            List<IImportAttribute> attributes = new()
                {
                    this.ImportAttributeMap[this.PropertyMapper.GetProperty<string>(o => o.Article.Name).StringId],
                };
            // Article number and BIM id are included only when present in the map, while the
            // article name is always required. All three are added in
            // CreateArticleConnectionImportAttributes.
            AttributeDefinition attrArticleNumber = this.PropertyMapper.GetProperty<string>(o => o.Article.Number);
            if (this.ImportAttributeMap.ContainsKey(attrArticleNumber.StringId))
                attributes.Add(this.ImportAttributeMap[attrArticleNumber.StringId]);

            if (this.ImportAttributeMap.ContainsKey(this.PropertyMapper.GetProperty<string>(o => o.Article.BimId).StringId))
                attributes.Add(this.ImportAttributeMap[this.PropertyMapper.GetProperty<string>(o => o.Article.BimId).StringId]);

            // The article attributes share one row, and the row is built with the flag set to
            // true.
            ImportAttributesRow articleRows = new(attributes, true);

            //room connection
            attributes = new List<IImportAttribute>
                {
                    this.ImportAttributeMap[this.PropertyMapper.GetProperty<string>(o => o.Room.RoomFunctionNumber).StringId],
                    this.ImportAttributeMap[this.PropertyMapper.GetProperty<string>(o => o.Room.Name).StringId],
                    this.ImportAttributeMap[this.PropertyMapper.GetProperty<string>(o => o.Room.Number).StringId],
                    this.ImportAttributeMap[this.PropertyMapper.GetProperty<string>(o => o.Room.UserRoomNumber).StringId],
                    this.ImportAttributeMap[this.PropertyMapper.GetProperty<int>(o => o.Room.Id).StringId]
                };

            // The five room attributes share one row, in the order function number, name, number,
            // user room number, Id.
            ImportAttributesRow roomRows = new(attributes);

            ImportAttributesRow equipmentListTypeNameRow = new(ImportAttributeMap[PropertyMapper
                .GetProperty<string>(o => o.EquipmentListType.Name).StringId]);

            // The category-name key resolves to the CategoryId attribute stored in DoBuildCustom,
            // not to a name lookup.
            ImportAttributesRow equipmentListCategoryNameRow = new(ImportAttributeMap[PropertyMapper
                .GetProperty<string>(o => o.EquipmentListCategory.Name).StringId]);

            // The connections group takes the full row list and also each row separately, in the
            // same order as they appear in the list.
            List<ImportAttributesRow> connectionsRows = new()
            {
                articleRows,
                roomRows,
                equipmentListTypeNameRow,
                equipmentListCategoryNameRow
            };

            return new OccurrenceConnectionsImportAttributesGroup(Language.GetLang("LANG_CONNECTIONS"), connectionsRows,
                articleRows, roomRows, equipmentListTypeNameRow, equipmentListCategoryNameRow);
        }

        /// <summary>
        /// Returns the live map instance that DoBuildCustom filled, not a copy.
        /// </summary>
        protected override IReadOnlyDictionary<string, IImportAttribute> BuildCustom()
        {
            return ImportAttributeMap;
        }

        private void DoBuildCustom()
        {
            // The comparer is ordinal, so keys that differ only in case are separate entries.
            // Dictionary.Add throws ArgumentException on a repeated key, so no two builders below
            // may produce the same StringId.
            ImportAttributeMap = new Dictionary<string, IImportAttribute>(StringComparer.Ordinal);
            // Owner and priority come from base-class helpers and are registered under their own
            // StringId through Add.
            Add(this.GetOwnerImportAttribute(IdType.RelatedPropertyId),
                this.GetPriorityImportAttribute(IdType.RelatedPropertyId));
            this.CreateResponsibilityImportAttribute();
            this.CreateClassificationImportAttributes();
            this.CreateStatusImportAttributes();
            this.CreateArticleConnectionImportAttributes();
            this.CreateRoomConnectionImportAttributes();

            // The equipment list type is resolved by matching the cell against
            // EquipmentListType.Name, and the result is written to the EquipmentListType relation.
            // The labels come from the descriptor for the name property.
            AttributeDefinition attrEqpType = PropertyMapper.GetProperty<string>(o => o.EquipmentListType.Name);
            IAttributeDescriptor aEqp = DescriptorBuilder.GetAttributeDescriptorForAttributeDefinition(attrEqpType);
            GenericItemByLookupImportAttribute<EquipmentListType, string> eqpListTypeAttribute
                = new GenericItemByLookupImportAttribute<EquipmentListType, string>(PropertyMapper
                .GetProperty<EquipmentListType>(o => o.EquipmentListType), elt => elt.Name, sqlExecuter)
                {
                    LabelShort = aEqp.Label,
                    LabelLong = aEqp.ExtendedLabelNoGroupContext,
                    StringId = attrEqpType.StringId,
                };
            this.ImportAttributeMap.Add(attrEqpType.StringId, eqpListTypeAttribute);

            // Only the StringId of the category name is used here, as the map key.
            AttributeDefinition attrEqpCatIdOrName = PropertyMapper.GetProperty<string>(o => o.EquipmentListCategory.Name);
            // This attribute targets the CategoryId property with no lookup. Its labels are
            // assembled from language strings in the form "category: name" and "connections:
            // category: name", so they look like the other connection columns.
            ImportAttribute eqpCategoryIdAttribute
                = new (PropertyMapper.GetProperty<int?>(o => o.CategoryId), new NonValidator(),
                    new NonValueConverter())
                {
                    LabelShortFormat = $"{Language.Get("LANG_EQUIPMENT_CATEGORY")}: {Language.Get("LANG_NAME")}",
                    LabelLongFormat = $"{Language.Get("LANG_CONNECTIONS")}: {Language.Get("LANG_EQUIPMENT_CATEGORY")}: {Language.Get("LANG_NAME")}",
                };
            ImportAttributeMap.Add(attrEqpCatIdOrName.StringId, eqpCategoryIdAttribute);
        }

        /// <summary>
        /// Registers each attribute under its own StringId; a duplicate key throws
        /// ArgumentException and stops the constructor.
        /// </summary>
        private void Add(params IImportAttribute[] importAttributes)
        {
            foreach (IImportAttribute importAttribute in importAttributes)
            {
                ImportAttributeMap.Add(importAttribute.StringId, importAttribute);
            }
        }

        /// <summary>
        /// Registers the responsibility column under the StringId of Responsibility.Code, and the
        /// chosen item is written through the Responsibility relation.
        /// </summary>
        private void CreateResponsibilityImportAttribute()
        {
            var responsibilityRelation = PropertyMapper.GetPropertyForRelation<Occurrence, Responsibility>(x => x.Responsibility);
            AttributeDefinition responsibilityProperty = PropertyMapper.GetProperty<string>(x => x.Responsibility.Code);
            IAttributeDescriptor responsibilityDescriptor = DescriptorBuilder.GetAttributeDescriptorForAttributeDefinition(responsibilityProperty);

            // The options delegate is evaluated later, not here, so it reads the current user's
            // writable responsibilities at that time; null entries are dropped, and items are
            // matched by Code.
            GenericItemByLookupOptionsImportAttribute<Responsibility> attribute = new(responsibilityRelation,
                () => mapperSettings.WritableResponsibilitiesForCurrentUser.Where(r => r != null), x => x.Code, true)
            {
                LabelShort = responsibilityDescriptor.Label,
                LabelLong = responsibilityDescriptor.ExtendedLabelNoGroupContext,
                StringId = responsibilityProperty.StringId,
            };

            this.ImportAttributeMap.Add(responsibilityProperty.StringId, attribute);
        }

        /// <summary>
        /// Adds one attribute per classification type, keyed by the StringId of that type's Code
        /// property. Example: with three classification types, three entries are added.
        /// </summary>
        private void CreateClassificationImportAttributes()
        {
            // The list is copied before looping, so the loop walks a snapshot of the
            // classification types.
            foreach (ClassificationType type in mapperSettings.ClassificationTypes.ToList())
            {
                AttributeDefinition codeAttribute = PropertyMapper.GetExtraRelatedMapper<Occurrence, ClassificationEntry>(type)
                    .GetProperty<string>(e => e.Code);

                IAttributeDescriptor descriptor = DescriptorBuilder.GetAttributeDescriptorForAttributeDefinition(codeAttribute);

                // Each attribute knows its classification type and resolves a code to a
                // classification entry through the mapper and the SQL executer.
                OccurrenceClassificationFromCodeImportAttribute attribute = new(type, PropertyMapper, sqlExecuter)
                {
                    LabelShort = descriptor.Label,
                    LabelLong = descriptor.ExtendedLabelNoGroupContext,
                    StringId = codeAttribute.StringId
                };

                this.ImportAttributeMap.Add(codeAttribute.StringId, attribute);
            }
        }

        /// <summary>
        /// Works like CreateClassificationImportAttributes but over the status types. If a status
        /// type yields the same Code StringId as a classification type, Add throws on the repeated
        /// key.
        /// </summary>
        private void CreateStatusImportAttributes()
        {
            foreach (ClassificationType type in this.mapperSettings.StatusTypes)
            {
                AttributeDefinition codeAttribute = this.PropertyMapper
                    .GetExtraRelatedMapper<Occurrence, ClassificationEntry>(type)
                    .GetProperty<string>(e => e.Code);

                IAttributeDescriptor descriptor = this.DescriptorBuilder
                    .GetAttributeDescriptorForAttributeDefinition(codeAttribute);

                OccurrenceClassificationFromCodeImportAttribute attribute
                    = new(type, this.PropertyMapper, this.sqlExecuter)
                    {
                        LabelShort = descriptor.Label,
                        LabelLong = descriptor.ExtendedLabelNoGroupContext,
                        StringId = codeAttribute.StringId
                    };

                this.ImportAttributeMap.Add(codeAttribute.StringId, attribute);
            }
        }

        /// <summary>
        /// Builds three attributes that all write the Article relation, looking the article up by
        /// number, by name or by BIM id. Each one gets its own ArticleValidator.
        /// </summary>
        private void CreateArticleConnectionImportAttributes()
        {
            // The short label is taken straight from the attribute definition's Label, whereas
            // most other attributes take it from the descriptor.
            AttributeDefinition articleNumberAttribute = PropertyMapper.GetProperty<string>(o => o.Article.Number);
            GenericItemByLookupImportAttribute<Article, string> articleNumberAttr
                = new GenericItemByLookupImportAttribute<Article, string>(PropertyMapper.GetProperty<Article>(o => o.Article)
                , a => a.Number, sqlExecuter)
                {
                    Validator = new ArticleValidator(),
                    LabelShort = articleNumberAttribute.Label,
                    LabelLong = DescriptorBuilder.GetAttributeDescriptorForAttributeDefinition(articleNumberAttribute).ExtendedLabelNoGroupContext,
                    StringId = articleNumberAttribute.StringId,
                };

            this.ImportAttributeMap.Add(articleNumberAttribute.StringId, articleNumberAttr);

            AttributeDefinition articleNameAttribute = PropertyMapper.GetProperty<string>(o => o.Article.Name);
            GenericItemByLookupImportAttribute<Article, string> articleNameAttr
                = new GenericItemByLookupImportAttribute<Article, string>(PropertyMapper.GetProperty<Article>(o => o.Article)
                , a => a.Name, sqlExecuter)
                {
                    Validator = new ArticleValidator(),
                    LabelShort = articleNameAttribute.Label,
                    LabelLong = DescriptorBuilder.GetAttributeDescriptorForAttributeDefinition(articleNameAttribute).ExtendedLabelNoGroupContext,
                    StringId = articleNameAttribute.StringId,
                };

            this.ImportAttributeMap.Add(articleNameAttribute.StringId, articleNameAttr);

            AttributeDefinition articleBimIdAttribute = PropertyMapper.GetProperty<string>(o => o.Article.BimId);
            GenericItemByLookupImportAttribute<Article, string> articleBimIdAttr
                = new GenericItemByLookupImportAttribute<Article, string>(PropertyMapper.GetProperty<Article>(o => o.Article)
                    , a => a.BimId, sqlExecuter)
                {
                    Validator = new ArticleValidator(),
                    LabelShort = articleBimIdAttribute.Label,
                    LabelLong = DescriptorBuilder.GetAttributeDescriptorForAttributeDefinition(articleBimIdAttribute).ExtendedLabelNoGroupContext,
                    StringId = articleBimIdAttribute.StringId,
                };

            this.ImportAttributeMap.Add(articleBimIdAttribute.StringId, articleBimIdAttr);
        }

        /// <summary>
        /// Builds five attributes that all write the Room relation. They differ only in the room
        /// property used to find the room; the last one matches on the integer Id.
        /// </summary>
        private void CreateRoomConnectionImportAttributes()
        {
            AttributeDefinition roomFunctionNumberAttribute = PropertyMapper.GetProperty<string>(o => o.Room.RoomFunctionNumber);
            GenericItemByLookupImportAttribute<Room, string> roomFunctionNumberAttr
                = new GenericItemByLookupImportAttribute<Room, string>(PropertyMapper.GetProperty<Room>(o => o.Room)
                , r => r.RoomFunctionNumber, sqlExecuter)
                {
                    LabelShort = roomFunctionNumberAttribute.Label,
                    LabelLong = DescriptorBuilder.GetAttributeDescriptorForAttributeDefinition(roomFunctionNumberAttribute).ExtendedLabelNoGroupContext,
                    StringId = roomFunctionNumberAttribute.StringId,
                };

            this.ImportAttributeMap.Add(roomFunctionNumberAttribute.StringId, roomFunctionNumberAttr);

            AttributeDefinition roomNameAttribute = PropertyMapper.GetProperty<string>(o => o.Room.Name);
            GenericItemByLookupImportAttribute<Room, string> roomNameAttr
                = new GenericItemByLookupImportAttribute<Room, string>(PropertyMapper.GetProperty<Room>(o => o.Room)
                , r => r.Name, sqlExecuter)
                {
                    LabelShort = roomNameAttribute.Label,
                    LabelLong = DescriptorBuilder.GetAttributeDescriptorForAttributeDefinition(roomNameAttribute).ExtendedLabelNoGroupContext,
                    StringId = roomNameAttribute.StringId,
                };

            this.ImportAttributeMap.Add(roomNameAttribute.StringId, roomNameAttr);

            AttributeDefinition roomNumberAttribute = PropertyMapper.GetProperty<string>(o => o.Room.Number);
            GenericItemByLookupImportAttribute<Room, string> roomNumberAttr
                = new GenericItemByLookupImportAttribute<Room, string>(PropertyMapper.GetProperty<Room>(o => o.Room)
                , r => r.Number, sqlExecuter)
                {
                    LabelShort = roomNumberAttribute.Label,
                    LabelLong = DescriptorBuilder.GetAttributeDescriptorForAttributeDefinition(roomNumberAttribute).ExtendedLabelNoGroupContext,
                    StringId = roomNumberAttribute.StringId,
                };

            this.ImportAttributeMap.Add(roomNumberAttribute.StringId, roomNumberAttr);

            AttributeDefinition roomUserRoomNumberAttribute = PropertyMapper.GetProperty<string>(o => o.Room.UserRoomNumber);
            GenericItemByLookupImportAttribute<Room, string> roomUserRoomNumberAttr
                = new GenericItemByLookupImportAttribute<Room, string>(PropertyMapper.GetProperty<Room>(o => o.Room)
                , r => r.UserRoomNumber, sqlExecuter)
                {
                    LabelShort = roomUserRoomNumberAttribute.Label,
                    LabelLong = DescriptorBuilder.GetAttributeDescriptorForAttributeDefinition(roomUserRoomNumberAttribute).ExtendedLabelNoGroupContext,
                    StringId = roomUserRoomNumberAttribute.StringId,
                };

            this.ImportAttributeMap.Add(roomUserRoomNumberAttribute.StringId, roomUserRoomNumberAttr);

            // The only room lookup keyed by an int, so the cell value is compared against Room.Id.
            AttributeDefinition roomIdAttribute = PropertyMapper.GetProperty<int>(o => o.Room.Id);
            GenericItemByLookupImportAttribute<Room, int> roomIdAttr
                = new GenericItemByLookupImportAttribute<Room, int>(PropertyMapper.GetProperty<Room>(o => o.Room)
                , r => r.Id, sqlExecuter)
                {
                    LabelShort = roomIdAttribute.Label,
                    LabelLong = DescriptorBuilder.GetAttributeDescriptorForAttributeDefinition(roomIdAttribute).ExtendedLabelNoGroupContext,
                    StringId = roomIdAttribute.StringId,
                };

            this.ImportAttributeMap.Add(roomIdAttribute.StringId, roomIdAttr);
        }

        /// <summary>
        /// The order of the AddIfExists calls fixes the order of rows in the general marks group.
        /// Owner, priority and responsibility point at properties whose attributes were registered
        /// in DoBuildCustom.
        /// </summary>
        private ImportAttributesGroup BuildGeneralGroup()
        {
            IList<ImportAttributesRow> rows = new List<ImportAttributesRow>();
            AddIfExists(PropertyMapper.GetProperty<string>(o => o.Name), rows, false);
            AddIfExists(PropertyMapper.GetProperty<string>(o => o.RunNo), rows, false);
            AddIfExists(PropertyMapper.GetProperty<int>(o => o.Quantity), rows, false);
            AddIfExists(PropertyMapper.GetProperty<int>(o => o.ExistingQuantity), rows, false);
            AddIfExists(PropertyMapper.GetProperty<string>(o => o.Owner.Name), rows, false);
            AddIfExists(PropertyMapper.GetProperty<string>(o => o.Priority.Priority), rows, false);
            AddIfExists(PropertyMapper.GetProperty<string>(o => o.Comment), rows, false);
            AddIfExists(PropertyMapper.GetProperty<string>(o => o.Responsibility.Code), rows, false);

            return new ImportAttributesGroup(Language.GetLang("LANG_GENERAL_MARKS"), rows);
        }

        /// <summary>
        /// Builds one single-attribute row per type. The non-number-giving classification types
        /// come first, then the status types. Example: with classification types A (number-giving)
        /// and B, and status type S, the rows are B then S.
        /// </summary>
        private ImportAttributesGroup BuildStatusGroup()
        {
            IList<ImportAttributesRow> rows = new List<ImportAttributesRow>();

            // Number-giving classification types still have map entries from
            // CreateClassificationImportAttributes; they are only left out of this group.
            mapperSettings.ClassificationTypes.Where(ct => !ct.IsNumberGiving).ToList().ForEach(type =>
                {
                    AttributeDefinition codeAttribute = PropertyMapper.GetExtraRelatedMapper<Occurrence, ClassificationEntry>(type)
                        .GetProperty<string>(e => e.Code);
                    // The key is recomputed the same way CreateClassificationImportAttributes
                    // built it, so the indexer finds the stored attribute.
                    rows.Add(new ImportAttributesRow(ImportAttributeMap[codeAttribute.StringId]));
                }
            );

            mapperSettings.StatusTypes.ForEach(type =>
                {
                    AttributeDefinition codeAttribute = PropertyMapper.GetExtraRelatedMapper<Occurrence, ClassificationEntry>(type)
                        .GetProperty<string>(e => e.Code);
                    // Status rows depend on CreateStatusImportAttributes having registered every
                    // status type; a type missing from the map makes the indexer throw.
                    rows.Add(new ImportAttributesRow(ImportAttributeMap[codeAttribute.StringId]));
                }
            );

            // The status group is returned even with no rows; GetRegularAttributesToUpdate then
            // drops it.
            return new ImportAttributesGroup(Language.GetLang("LANG_STATUS"), rows);
        }
    }
}
