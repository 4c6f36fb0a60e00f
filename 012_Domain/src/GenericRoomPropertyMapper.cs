/*
 * Builds, in the constructor, the catalogue of attribute definitions that a room mapper exposes:
 * names, zones, classifications, areas, functional location, statuses, data-sheet values,
 * equipment list contents, notes, documents and history. Each attribute is placed under a
 * localized group label. Most attributes are SQL fragments built from the room relation alias,
 * returning an expression or subquery. A few are in-memory functions computed from other
 * attributes that they list as dependencies. Which groups appear depends on the room and equipment
 * read rights of the injected permission object and on the lists held by the settings object. The
 * private Add… helpers run in a fixed order, and the unit overrides come after the properties they
 * target are registered.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;

using Domain.CompositeAttributes;
using Domain.DynGui;
using JetBrains.Annotations;
using Languages;
using Infrastructure;
using Infrastructure.DynGUI;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.ORM.Relations;
using Infrastructure.Units;

using static Domain.DynGui.ItemPropertyMapperDynamicGuiExtensions;

using static Infrastructure.ORM.Attribute.AttributeDefinitionExtensions;
using static Infrastructure.ORM.ItemPropertyMapperQueryPropertyExtensions;

namespace Domain
{
    /// <summary>
    /// Base mapper for any room type that derives from GenericRoom and has a parameterless
    /// constructor; the whole attribute set is fixed once construction finishes.
    /// </summary>
    public abstract class GenericRoomPropertyMapper<TRoom> : ItemPropertyMapper<TRoom>
        where TRoom : GenericRoom, new()
    {

        /// <summary>
        /// Assigned in AddLogHistoryAttributes to a subquery returning who made the newest log_room
        /// entry for the room.
        /// </summary>
        [NeverNull] public DbAttributeDefinition LastChangedByProperty { get; set; }

        /// <summary>
        /// Assigned in AddLogHistoryAttributes to the latest log_room time for the room; the same
        /// object is also added as a visible property.
        /// </summary>
        [NeverNull] public DbAttributeDefinition LastChangedProperty { get; set; }

        /// <summary>
        /// Assigned in AddFunctionalLocationAttributes, so it is set once the constructor has
        /// finished.
        /// </summary>
        [NotNull] public DbAttributeDefinition FullFunctionalLocation { get; set; }

        /// <summary>
        /// Internal id of the in-memory attribute added in the constructor that prefers the drawing
        /// name over name plus description.
        /// </summary>
        public const string DrawingNameOrFullName = "drawing_name_or_full_name";

        /// <summary>
        /// Supplies every configurable list the helpers iterate (equipment lists, classification
        /// and status types, core and measurement fields, room level names, group types). The
        /// helpers read this property rather than the constructor parameter.
        /// </summary>
        [NotNull] public IRoomPropertyMapperSettings Settings { get; set; }
        /// <summary>
        /// Decides which attribute groups are added at all; it is checked separately for room
        /// rights and equipment rights.
        /// </summary>
        [NotNull] readonly IUserPermission permission;
        /// <summary>
        /// Supplies the user's current area and length unit types, applied to the area and
        /// dimension attributes.
        /// </summary>
        [NotNull] readonly IUnitPreferences unitPreferenceProvider;


        protected GenericRoomPropertyMapper(IItemPropertyMapperFactory mapperFactory, [NotNull] IRoomPropertyMapperSettings settings, [NotNull] IUserPermission permission, [NotNull] IUnitPreferences unitPreferenceProvider)
            : base(mapperFactory)
        {
            // All three fields must be assigned before the first Add… call, because the helpers
            // read permission, unitPreferenceProvider and Settings while the constructor is still
            // running.
            this.permission = permission;
            this.unitPreferenceProvider = unitPreferenceProvider;
            Settings = settings;
            // Registers the properties coming from the db mapper under the names group. Later
            // helpers relocate some of them (created, areas and treatment dimensions) with
            // MovePropertyToGroup, so this call must come first.
            AddAllPropertiesFromDbMapperForceGroup(Language.Get("LANG_NAMES_AND_NUMBERS"));

            // Computed in memory: DrawingName when it is non-empty, otherwise Name joined with
            // Description by ", ". For example, an empty drawing name with name "101" and
            // description "Office" gives "101, Office". The array lists the three source
            // properties as dependencies.
            AddProperty(new FunctionAttributeDefinition<GenericRoom, string>(
                    DrawingNameOrFullName,
                    Language.Get("LANG_NAME_ON_DRAWING_OR_ROOM_NAME_AND_DESCRIPTION"),
                    room => string.IsNullOrEmpty(room.DrawingName) ? room.Name.Concatenate(room.Description, ", ") : room.DrawingName,
                    new AttributeDefinition[] {
                    GetProperty<string>(x => x.Name),
                    GetProperty<string>(x => x.Description),
                    GetProperty<string>(x => x.DrawingName)
                    }).OverrideHelpTextConstant("LANG_IF_THE_ROOM_HAS_A_VALUE_IN_NAME_ON_DRAWING_THIS_VALUE_IS_RETURNED")
                , Language.Get("LANG_NAMES_AND_NUMBERS"));
            // Custom room core fields share the names group, so they appear alongside the built-in
            // name attributes.
            AddExtraCoreAttributes(Language.Get("LANG_NAMES_AND_NUMBERS"));

            // Zone attributes are only registered for users with room read rights; without them,
            // the zone columns do not exist in this mapper at all.
            if (this.permission.RoomRights.HasReadPermission())
            {
                AddRoomGroupAttributes(Language.Get("LANG_ZONES"));
            }
            // One helper is created from the settings' depth helper and reused for every
            // classification and status type in AddClassificationAttributes.
            ClassificationSelectAttributesPropertyMapperHelper classificationsHelper = 
                new ClassificationSelectAttributesPropertyMapperHelper(settings.ClassificationDepthHelper);
            AddClassificationAttributes(Language.Get("LANG_CLASSIFICATIONS_AND_STATUSES"), classificationsHelper);
            AddAreasAndMeasurementAttributes(Language.Get("LANG_SQMS_AND_MEASURES"));
            AddFunctionalLocationAttributes(Language.Get("LANG_FUNCTIONAL_LOCATION"));

            // With equipment read rights, the group label combines the RFP and equipment status
            // texts; otherwise it is the RFP status text alone. The cast gives the interpolated
            // branch the FormattableString type so that both branches of the conditional agree.
            FormattableString statusesGroupLabel = this.permission.EquipmentRights.HasReadPermission()
                ? (FormattableString)$"{Language.Get("LANG_RFP_STATUS")} & {Language.Get("LANG_EQUIPMENT_STATUS")}"
                : Language.Get("LANG_RFP_STATUS");
            
            // The same label object is used for every attribute and related mapper that
            // AddStatusesAttributes registers.
            AddStatusesAttributes(statusesGroupLabel);
            if (this.permission.RoomRights.HasReadPermission())
            {
                // RDS data attributes are only built for users with room read rights.
                AddRdsAttributes(Language.Get("LANG_RDS_VALUES"));
            }
            if (this.permission.EquipmentRights.HasReadPermission())
            {
                // Equipment list content requires equipment read rights, matching the gate that
                // AddStatusesAttributes applies to its equipment part.
                AddItemListContentAttributes(Language.Get("LANG_EQUIPMENT_LIST_CONTENT"));
            }
            
            // A yes/no expression that is true only when room_note holds a non-empty string;
            // COALESCE turns a null note into '' so that a missing note counts as no note.
            AddProperty(
                NewSelectAttribute(
                    "has_note",
                    alias => $"(COALESCE({alias}.room_note, '') <> '')",
                    AttributeDataType.YesNo,
                    Language.Get("LANG_HAS_NOTE")),
                Language.Get("LANG_VARIOUS"));
            
            AddImagesAndDocumentsAttributes(Language.Get("LANG_PICTURES_AND_DOCUMENTS"));

            AddLogHistoryAttributes(Language.Get("LANG_HISTORY"));
            
            // The unit overrides run after every helper has registered or moved these properties,
            // because each override looks up a property that must already exist. Both area
            // properties take the user's area unit.
            OverrideUnitType(GetProperty<decimal>(x => x.ProgramArea), unitPreferenceProvider.GetCurrentAreaUnitType());
            OverrideUnitType(GetProperty<decimal>(x => x.DesignedArea), unitPreferenceProvider.GetCurrentAreaUnitType());
            // The treatment dimensions are looked up by id string rather than by expression and
            // take the user's length unit.
            OverrideUnitType(this.GetPropertyRecursiveById("treatment_height"), unitPreferenceProvider.GetCurrentLengthUnitType());
            OverrideUnitType(this.GetPropertyRecursiveById("treatment_circumference"), unitPreferenceProvider.GetCurrentLengthUnitType());

            // Each composite attribute from the settings is added under its own
            // AttributeGroupFormat instead of a fixed group label.
            CompositeAttributesPropertyMapperHelper<TRoom>.GetCompositeAttributesToPropertyMapper(settings.CompositeAttributes, this, attributeDef => AddProperty(attributeDef, attributeDef.AttributeGroupFormat));

            // A direct cast, so if DbMapper is not a GenericRoomMapper<TRoom>, the constructor
            // throws InvalidCastException.
            GenericRoomMapper<TRoom> genericRoomMapper = (GenericRoomMapper<TRoom>) DbMapper;
            AddProperty(genericRoomMapper.GetRoomLevelParentIdsAttributeDefinition(), Language.Get("LANG_NAMES_AND_NUMBERS"));
        }

        /// <summary>
        /// Registers RDS status attributes and, when the user has equipment read rights, three
        /// status attributes plus a template relation for each equipment list type.
        /// </summary>
        void AddStatusesAttributes(FormattableString statusesGroupLabel)
        {
            // The RDS status text comes from the database function room_rfp_type applied to the
            // room id.
            AttributeDefinition weakRdsTypeProperty = NewSelectAttribute(RoomPropertyMapperIds.RdsStatus, alias => $"room_rfp_type({alias}.id)", AttributeDataType.Text, Language.Get("LANG_RFP_STATUS"));
            AddProperty(
                weakRdsTypeProperty,
                statusesGroupLabel);
            // Computed in memory from room.RdsType, so the empty dependency array is enough.
            // Unique and Copied share one label, and any value not listed returns an empty string.
            AddProperty(
            new FunctionAttributeDefinition<GenericRoom, string>(
                RoomPropertyMapperIds.RdsStatus + "_short",
                Language.Get("LANG_RFP_STATUS_SHORT"),
                room =>
                    {
                        switch (room.RdsType)
                        {
                            case RDSStatus.None:
                                return Language.GetLang("LANG_STATUS_NOT_CREATED");
                            case RDSStatus.Unique:
                            case RDSStatus.Copied:
                                return Language.GetLang("LANG_STATUS_UNIQUE");
                            case RDSStatus.Template:
                                return Language.GetLang("LANG_STATUS_FROM_STANDARD");
                            case RDSStatus.Derived:
                                return Language.GetLang("LANG_DERIVED");
                            default:
                                return string.Empty;
                        }
                    },
                new AttributeDefinition[0]
                    ),
                statusesGroupLabel
                );
            // The RFP template relation is shown only in advanced views.
            AddRelatedMapper<RoomTemplate>(x => x.RfpTemplate, Language.Get("LANG_RFP_TEMPLATE")).WithAttributeGroup(statusesGroupLabel).WithVisibility(PropertyMapperInfoVisibility.AdvancedOnly);
            
            // Everything after this point depends on equipment lists, so without equipment read
            // rights the method stops after the RDS attributes.
            if (!permission.EquipmentRights.HasReadPermission())
            {
                return;
            }

            // Each equipment list type yields three attributes: the status text, the raw status
            // code, and a short status label derived from that code.
            foreach (EquipmentListType equipmentListType in Settings.EquipmentListTypes)
            {
                // The id is copied into a local so that the SQL lambdas below capture a plain int.
                int equipmentListId = equipmentListType.Id;

                // The helper's formatted id becomes the id of the short status attribute defined
                // below.
                string typeShortId = EquipmentListStatusShortHelper.FormatStringId(equipmentListId);

                // The list id is fixed into the template now, and only the room alias is filled in
                // later through {0}. For example, list 5 with alias "r" gives
                // "room_equipment_type(r.id, 5)".
                string selectTemplate = "room_equipment_type({0}.id, " + equipmentListId + ")";
                AddProperty(NewSelectAttribute(
                        $"equipment_status_{equipmentListId}",
                        roomAlias => string.Format(selectTemplate, roomAlias),
                        AttributeDataType.Text,
                        $"{equipmentListType.Name}: {Language.Get("LANG_STATUS")}"),
                    statusesGroupLabel);

                // Reads the type column of the matching room_equipment_type row, with COALESCE
                // yielding 0 when the room has no row for this list. It is stored as DbContextData
                // so that the short status function below can read it from the loaded room.
                DbContextSelectAttributeDefinition numberParam = NewSelectAttribute(
                        $"equipment_status_code_{equipmentListId}",
                        roomAlias => $"coalesce((select type from room_equipment_type where room_id = {roomAlias}.id and equipment_list_type_id = {equipmentListId}), 0)")
                    .WithAttributeType(new AttributeType(AttributeStorageType.DbContextData, AttributeDataType.Text))
                    .WithLabel(Language.Get("LANG_EQUIPMENT_STATUS_CODE_COLON_X", equipmentListType.Name))
                    .Build();
                AddProperty(numberParam, statusesGroupLabel);

                // The short status is computed in memory from numberParam's loaded value. Listing
                // numberParam as a dependency makes the select run whenever this attribute is
                // requested.
                var ahListTypeStatus =
                    new FunctionAttributeDefinition<GenericRoom, string>(
                        typeShortId,
                        $"{equipmentListType.Name}: {Language.Get("LANG_STATUS_SHORT")}",
                        room =>
                        {
                            // A null value returns an empty string before the enum cast is
                            // attempted; otherwise the code is unboxed to EquipmentStatus and
                            // mapped to a label.
                            object code = room.GetValue(numberParam);
                            if (code == null)
                            {
                                return string.Empty;
                            }
                            switch ((EquipmentStatus) code)
                            {
                                case EquipmentStatus.NotCreated:
                                    return Language.GetLang("LANG_STATUS_NOT_CREATED");
                                case EquipmentStatus.Unique:
                                    return Language.GetLang("LANG_STATUS_UNIQUE");
                                case EquipmentStatus.FromTemplate:
                                    return Language.GetLang("LANG_STATUS_FROM_STANDARD");
                                case EquipmentStatus.Derived:
                                    return Language.GetLang("LANG_DERIVED");
                                default:
                                    return string.Empty;
                            }
                        },
                        new[] { numberParam },
                        new AttributeType(AttributeStorageType.DbContextData, AttributeDataType.Text)
                        );
                AddProperty(ahListTypeStatus, statusesGroupLabel);
            }

            // A second pass over the same list types adds, for each type, a template relation
            // through RoomEquipmentType rows filtered by that list id. These relations are
            // therefore registered after all the status attributes.
            foreach (EquipmentListType equipmentListType in Settings.EquipmentListTypes)
            {
                AddRelatedMapper<RoomTemplate, RoomEquipmentType>(
                    map => map.RoomTemplate,
                    NewExtraProperty<RoomEquipmentType>()
                                .ForeignKey(x => x.RoomId)
                                .AddStaticValue(x => x.EquipmentListTypeId, equipmentListType.Id),
                    $"{Language.Get("LANG_TEMPLATE")} - {equipmentListType.Name}")
                    .WithAttributeGroup(statusesGroupLabel)
                    .WithVisibility(PropertyMapperInfoVisibility.AdvancedOnly);
            }
        }

        /// <summary>
        /// Moves or adds creation and last-change attributes for the room core, the RDS data and
        /// each equipment list into the history group.
        /// </summary>
        void AddLogHistoryAttributes(FormattableString groupLabel)
        {
            MovePropertyToGroup<DateTime>(x => x.Created, groupLabel);
            // The ::date cast keeps only the calendar part of the created timestamp.
            AddProperty(NewSelectAttribute("created_date", o => o + ".created::date").WithAttributeType(new AttributeType(AttributeStorageType.DbSelect, AttributeDataType.Date)).WithLabelConstant("LANG_ROOM_CREATED_DATE").Build(),
                groupLabel);
            AddRelatedMapper<GaltenixUser>(x => x.CreatedBy, Language.Get("LANG_CREATED_BY")).WithAttributeGroup(groupLabel);
            // Stored in the public property before being added, so the same definition object is
            // reachable from outside and is also listed in the group.
            LastChangedProperty = NewSelectAttribute("last_changed_room_core", o => $"(SELECT MAX(time) FROM log_room WHERE room={o}.id)", AttributeDataType.DateTime, Language.Get("LANG_LAST_CHANGED_COLON_ROOM_CORE_DATE_AND_TIME"));
            // Takes the newest log_room row for the room. In PostgreSQL, concatenating a null
            // yields null, so COALESCE falls back to the logged username when the LEFT JOIN finds
            // no user or a name part is null.
            LastChangedByProperty = NewSelectAttribute("last_changed_by_room_core", roomAlias => $"(SELECT COALESCE(u.first_name || ' ' ||u.last_name, l.username) FROM log_room l LEFT JOIN users u USING (username) WHERE room={roomAlias}.id ORDER BY time DESC LIMIT 1)", AttributeDataType.Text, Language.Get("LANG_UPDATED_BY"));
            AddProperty(LastChangedProperty, groupLabel);
            AddProperty(LastChangedByProperty, groupLabel);
            // Same source as last_changed_room_core, but it takes the maximum of the dates rather
            // than the timestamps.
            AddProperty(NewSelectAttribute("last_changed_room_core_date", o => "(SELECT MAX(time::date) FROM log_room WHERE room=" + o + ".id)").WithAttributeType(new AttributeType(AttributeStorageType.DbSelect, AttributeDataType.Date)).WithLabelConstant("LANG_LAST_CHANGED_COLON_ROOM_CORE_DATE").Build(), groupLabel);
            // RDS changes are read through the get_rfp_room_log function for the room id instead
            // of a table.
            AddProperty(NewSelectAttribute("last_changed_rds", alias => $"(SELECT MAX(time) FROM get_rfp_room_log({alias}.id))", AttributeDataType.DateTime, Language.Get("LANG_LAST_CHANGED_COLON_RDS_DATE_AND_TIME")), groupLabel);
            AddProperty(NewSelectAttribute("last_changed_rds_date", alias => "(SELECT MAX(time::date) FROM get_rfp_room_log(" + alias + ".id))").WithAttributeType(new AttributeType(AttributeStorageType.DbSelect, AttributeDataType.Date)).WithLabelConstant("LANG_LAST_CHANGED_COLON_RDS_DATE").Build(), groupLabel);

            // The per-list change dates below exist only for users with equipment read rights.
            if (!permission.EquipmentRights.HasReadPermission())
            {
                return;
            }

            foreach (EquipmentListType equipmentListType in Settings.EquipmentListTypes)
            {
                int equipmentListId = equipmentListType.Id;
                // Uses the newest version_start from occurrence_version for this room and list,
                // falling back to the created time of the room_equipment_type row when no versions
                // exist. If the room has no such row, the inner select returns nothing and the
                // value is null.
                AddProperty(
                    NewSelectAttribute($"last_changed_equipment_{equipmentListId}",
                        alias => "(SELECT COALESCE(modified, created) as modified " +
                                    $"FROM (SELECT created, (select max(version_start) FROM occurrence_version where room_id={alias}.id AND equipment_list_type_id={equipmentListId}) as modified " +
                                    $"FROM room_equipment_type where room_id={alias}.id and equipment_list_type_id={equipmentListId}) as foo)",
                        AttributeDataType.DateTime,
                        Language.Get("LANG_LAST_CHANGED_COLON_X", equipmentListType.Name)),
                    groupLabel);
                }
        }
        /// <summary>
        /// Document attributes count the files mapped to the room itself together with those mapped
        /// to its standard room through rfp_standard_room.
        /// </summary>
        void AddImagesAndDocumentsAttributes(FormattableString groupName)
        {
            // EXISTS is true when either branch of the union returns at least one row.
            AddProperty(NewSelectAttribute("has_docs", alias => $@"(EXISTS
(SELECT 1 FROM room_file_map file WHERE file.room_id = {alias}.id
UNION ALL
SELECT 2 FROM standard_room_file_map standard_file WHERE standard_file.room_id = {alias}.rfp_standard_room ) 
)", AttributeDataType.YesNo,
                Language.Get("LANG_HAS_DOCUMENTS")), groupName);
            // UNION ALL keeps every row, so the count is the number of room file mappings plus the
            // number of standard-room file mappings.
            AddProperty(NewSelectAttribute("no_docs", alias => $@"(SELECT COUNT(*) FROM
(SELECT * FROM room_file_map file WHERE file.room_id = {alias}.id
UNION ALL
SELECT * FROM standard_room_file_map standard_file WHERE standard_file.room_id = {alias}.rfp_standard_room )
AS all_file_count)", AttributeDataType.Number,
                Language.Get("LANG_NUMBER_OF_DOCUMENTS")), groupName);
            // Images are checked only against the room's own room_image rows, with no
            // standard-room branch.
            AddProperty(NewSelectAttribute("has_images", alias => $"EXISTS(SELECT 1 FROM room_image img WHERE img.room_id = {alias}.id LIMIT 1)", AttributeDataType.YesNo,
                Language.Get("LANG_HAS_IMAGES")), groupName);
        }

        /// <summary>
        /// For each configured room group type, adds a relation to RoomGroup through a map whose
        /// rows are filtered to that type's id.
        /// </summary>
        void AddRoomGroupAttributes(FormattableString groupName)
        {
            foreach (RoomGroupType roomGroupType in Settings.RoomGroupTypes)
            {
                // The custom source unions direct zone mappings, tagged 'u', with mappings taken
                // from the standard room, tagged 't'. The second branch covers only rooms whose
                // rfp_type is '2' or '3'.
                AddRelatedMapper<RoomGroup, RoomGroupRoomMap>(map => map.RoomGroup,
                                                                NewExtraProperty<RoomGroupRoomMap>()
                                                                    .CustomQuerySource(
                                                                        "(SELECT m.room, m.zone, m.zone_type, m.zone_id, m.zone_type_id, 'u' as source FROM zone_room_map m JOIN zone_type t ON (m.zone_type = t.name)  " +
                                                                        "UNION ALL SELECT r.id as room, m.zone, m.zone_type, m.zone_id, m.zone_type_id, 't' as source FROM zone_std_room_map m JOIN zone_type t ON (m.zone_type = t.name)  " +
                                                                        "  JOIN room r ON (m.room = r.rfp_standard_room) WHERE (r.rfp_type='2' OR r.rfp_type='3'))")
                                                                    .ForeignKey(x => x.RoomId)
                                                                    .AddStaticValue(x => x.RoomGroupTypeId, roomGroupType.Id)
                                                                .WithPublicRelationId("room_group_type"),
                                                                roomGroupType.Name.ToFormattableOrEmpty()).WithAttributeGroup(groupName);
            }
        }

        /// <summary>
        /// Adds a relation and helper-built attributes for each classification type, then for each
        /// status type; only the classification types include values taken from the standard room.
        /// </summary>
        void AddClassificationAttributes([NotNull] FormattableString groupName, [NotNull] ClassificationSelectAttributesPropertyMapperHelper classificationsHelper)
        {
            foreach (ClassificationType classificationType in Settings.ClassificationTypes)
            {
                // Uses the same 'u'/'t' union pattern as room groups, joining
                // standard_room_classification through rfp_standard_room and filtering on
                // classification_type_id.
                AddRelatedMapper<ClassificationEntry, RoomClassificationMap>(map => map.ClassificationEntry,
                                                                               NewExtraProperty<RoomClassificationMap>()
                                                                                   .CustomQuerySource(
                                                                                       "(SELECT m.room_id, m.classification_entry_id, m.classification_type_id, 'u' as source FROM room_classification m JOIN classification_type t on (m.classification_type_id = t.id) " +
                                                                                       "UNION ALL SELECT r.id as room, m.classification_entry_id, m.classification_type_id, 't' as source FROM standard_room_classification m " +
                                                                                       "JOIN classification_type t ON (m.classification_type_id = t.id) JOIN room r ON (m.standard_room_id = r.rfp_standard_room) WHERE (r.rfp_type='2' OR r.rfp_type='3'))")
                                                                                   .ForeignKey(x => x.RoomId)
                                                                                   .AddStaticValue(x => x.ClassificationTypeId, classificationType.Id),
                                                                               classificationType.Name.ToFormattableOrEmpty()).WithAttributeGroup(groupName);
                // The helper receives a literal copy of the query source passed to the relation
                // above, so any change to one string must be repeated in the other.
                AddPropertiesToGroup(classificationsHelper.CreateForRoom<TRoom>(classificationType, "(SELECT m.room_id, m.classification_entry_id, m.classification_type_id, 'u' as source FROM room_classification m JOIN classification_type t on (m.classification_type_id = t.id) " +
                            "UNION ALL SELECT r.id as room, m.classification_entry_id, m.classification_type_id, 't' as source FROM standard_room_classification m " +
                            "JOIN classification_type t ON (m.classification_type_id = t.id) JOIN room r ON (m.standard_room_id = r.rfp_standard_room) WHERE (r.rfp_type='2' OR r.rfp_type='3'))"), groupName);
            }

            // Status types read only the room's own room_classification rows; nothing is taken
            // from the standard room.
            foreach (ClassificationType classificationType in Settings.StatusTypes)
            {
                SingleInverseRelatedItemDefinition<TRoom, RoomClassificationMap> statusPropInfo = NewExtraProperty<RoomClassificationMap>()
                    .CustomQuerySource("(SELECT m.room_id, m.classification_entry_id, m.classification_type_id, 'u' as source FROM room_classification m JOIN classification_type t on (m.classification_type_id = t.id)) ")
                    .ForeignKey(x => x.RoomId)
                    .AddStaticValue(x => x.ClassificationTypeId, classificationType.Id);

                AddRelatedMapper<ClassificationEntry, RoomClassificationMap>(map => map.ClassificationEntry,
                    statusPropInfo,
                    classificationType.Name.ToFormattableOrEmpty()).WithAttributeGroup(groupName);

                // Looks up the relation just added by the type id, so it must come after
                // AddRelatedMapper. Value options come from the settings for the given rooms, and
                // the label is the coding text when the type gives numbers and the status text
                // otherwise.
                GetExtraRelatedMapper<ClassificationEntry>(classificationType.Id).AsDynamicValueOptionsAttribute<Room, string>(classificationType.Name.ToFormattableOrEmpty(),
                    classificationType.IsNumberGiving ? Language.Get("LANG_CODING") : Language.Get("LANG_STATUS"),
                    (IEnumerable<Room> rooms) => Settings.GetAvailableClassificationEntries(rooms, classificationType).AsList(),
                    entry => entry.DisplayValue,
                    false);

                // Unlike the classification loop, the helper is given the plain table name instead
                // of a union subquery.
                AddPropertiesToGroup(classificationsHelper.CreateForRoom<TRoom>(classificationType, "room_classification"), groupName);
            }

        }
        /// <summary>
        /// Turns every RDS field held in the settings cache into a dynamic attribute over
        /// room_data, keyed by the room id.
        /// </summary>
        void AddRdsAttributes(FormattableString groupName)
        {
            // Each attribute id joins the flag, group, element and field numbers without
            // separators; for example, 1, 2, 3 and 4 give "dyn_rfp_1234".
            foreach (AttributeDefinition attribute in Settings.RdsCache.BuildDynamicDataAttributes<Room, RDSData>(
                    (flag, g) => flag.Name.ToFormattableOrEmpty(), "id",
                        cache => $"dyn_rfp_{cache.FlagNo}{cache.GroupNo}{cache.GroupElementNo}{cache.FieldNo}",
                    "room_data"))
            {
                AddPropertyToGroup(attribute, groupName);
            }
        }

        /// <summary>
        /// Each configured core field becomes a wrapped value attribute read from the RoomCoreValue
        /// row that matches the room and the field's name.
        /// </summary>
        void AddExtraCoreAttributes(FormattableString groupName)
        {
            foreach (RoomCoreField coreField in Settings.RoomCoreFields)
            {
                // The alias postfix uses the field id formatted with the invariant culture, giving
                // each field's join its own relation alias; the read-only flag comes from the
                // field configuration.
                AddProperty(NewExtraProperty<RoomCoreValue>()
                        .Label(coreField.Name.ToFormattableOrEmpty())
                        .WrappedValue(x => x.Value)
                        .ForeignKey(x => x.Room)
                        .AddStaticValue(x => x.RoomCoreFieldType, coreField.Name)
                        .CustomRelationAliasPostfix(coreField.Id.ToString(CultureInfo.InvariantCulture))
                        .AsReadOnly(coreField.IsReadOnly)
                        .GetAttributeDefinition(),
                    groupName
                    );
            }
        }

        /// <summary>
        /// For each equipment list, adds per-category item listings when the list has categories,
        /// and whole-list listings with quantities otherwise.
        /// </summary>
        void AddItemListContentAttributes(FormattableString equipmentListsGroupLabel)
        {
            foreach (EquipmentListType equipmentList in Settings.EquipmentListTypes)
            {
                int equipmentListId = equipmentList.Id;
                // Lists with categories get three attributes for each of their categories, and the
                // continue skips the whole-list attributes.
                if (equipmentList.HasCategories)
                {
                    foreach (EquipmentListCategory category in Settings.EquipmentListCategories.Where(c => c.EquipmentListTypeId == equipmentListId))
                    {
                        int categoryId = category.Id;
                        // The names of the room's articles in this category and list, sorted and
                        // joined with ", ". Its id has the form
                        // equipment_list_{list}_category_{category}_with_name, for example
                        // equipment_list_3_category_7_with_name.
                        DbContextSelectAttributeDefinition name =
                            NewSelectAttribute($"equipment_list_{equipmentList.Id}_category_{categoryId}_with_name",
                                    alias =>
                                        "(SELECT array_to_string(array(SELECT article.name " +
                                        $"FROM occurrence o JOIN article using (article_id) WHERE room_id={alias}.id AND category_id={categoryId} AND equipment_list_type_id={equipmentListId}" +
                                        " ORDER BY 1),', '))")
                                .WithAttributeType(AttributeDataType.Text)
                                .WithLabel(Language.Get("LANG_EQUIPMENT_LIST_CATEGORY_DEFINITION_DESC_NAME", equipmentList.Name, category.Name))
                                .WithHelpText(Language.Get("LANG_EQUIPMENT_LIST_CATEGORY_DEFINITION_DESC_NAME_LONG", category.Name))
                                .Build();
                        AddProperty(name, equipmentListsGroupLabel);
                        // Same listing using bim_id, where '?' stands in for an article without
                        // one so that the entry is still shown.
                        DbContextSelectAttributeDefinition bimId =
                            NewSelectAttribute($"equipment_list_{equipmentList.Id}_category_{categoryId}_with_bimid",
                                    alias =>
                                        "(SELECT array_to_string(array(SELECT COALESCE(bim_id,'?') " +
                                        $"FROM occurrence o JOIN article using (article_id) WHERE room_id={alias}.id AND category_id={categoryId} AND equipment_list_type_id={equipmentListId}" +
                                        " ORDER BY 1),', '))")
                                .WithAttributeType(AttributeDataType.Text)
                                .WithLabel(Language.Get("LANG_EQUIPMENT_LIST_CATEGORY_DEFINITION_DESC_BIM_ID", equipmentList.Name, category.Name))
                                .WithHelpText(Language.Get("LANG_EQUIPMENT_LIST_CATEGORY_DEFINITION_DESC_BIM_ID_LONG", category.Name))
                                .Build();
                        AddProperty(bimId, equipmentListsGroupLabel);
                        // Lists number and name; in PostgreSQL a null article_func_no makes that
                        // element null, and array_to_string skips null elements.
                        DbContextSelectAttributeDefinition numberAndName =
                            NewSelectAttribute($"equipment_list_{equipmentList.Id}_category_{categoryId}_with_number_name",
                                    alias =>
                                        "(SELECT array_to_string(array(SELECT article_func_no || ' - ' || article.name " +
                                        $"FROM occurrence o JOIN article using (article_id) WHERE room_id={alias}.id AND category_id={categoryId} AND equipment_list_type_id={equipmentListId}" +
                                        " ORDER BY 1),', '))")
                                .WithAttributeType(AttributeDataType.Text)
                                .WithLabel(Language.Get("LANG_EQUIPMENT_LIST_CATEGORY_DEFINITION_DESC_NUMBER_AND_NAME", equipmentList.Name, category.Name))
                                .WithHelpText(Language.Get("LANG_EQUIPMENT_LIST_CATEGORY_DEFINITION_DESC_NUMBER_AND_NAME_LONG", category.Name))
                                .Build();
                        AddProperty(numberAndName, equipmentListsGroupLabel);
                    }
                    continue;
                }
                // Each item is shown as name x quantity, one per line, sorted by name; for example
                // "Chair x 4" and "Desk x 1" on two lines. string_agg returns null when the room
                // has no items in the list.
                DbContextSelectAttributeDefinition combinedNameProp = NewSelectAttribute($"equipment_list_{equipmentList.Id}_with_name",
                                                                          alias =>
                                                                          $"(SELECT string_agg(COALESCE(article.name, '') || ' x ' || o.quantity,'\n' ORDER BY article.name) " +
                                                                          $"FROM purchase_occurrence_view o JOIN article using (article_id) WHERE room_id = {alias}.id and equipment_list_type_id = {equipmentList.Id})")
                    .WithAttributeType(AttributeDataType.Text)
                    .WithLabel($"{equipmentList.Name} {Language.Get("LANG_WITH_ITEM_NAME")}")
                    .WithHelpTextConstant("LANG_LIST_ALL_THE_ITEMS_IN_THE_ROOM_WITH_NAME_AND_COUNT_SEPARATED_BY_LINE_BREAK").Build();

                AddProperty(combinedNameProp, equipmentListsGroupLabel);

                // Lists number, name and quantity, sorted by number and then name; a null
                // article_func_no nulls that entry, which string_agg then skips.
                DbContextSelectAttributeDefinition combinedNumberAndNameProp = NewSelectAttribute($"equipment_list_{equipmentList.Id}_with_number_name",
                                                                          alias =>
                                                                          "(SELECT string_agg(article.article_func_no || ' - ' || COALESCE(article.name, '') || ' x ' || o.quantity,'\n' ORDER BY article.article_func_no, article.name) " +
                                                                          $"FROM purchase_occurrence_view o JOIN article using (article_id) WHERE room_id = {alias}.id and equipment_list_type_id = {equipmentList.Id})")
                    .WithAttributeType(AttributeDataType.Text)
                    .WithLabel($"{equipmentList.Name} {Language.Get("LANG_WITH_ITEM_NUMBER_AND_NAME")}")
                    .WithHelpTextConstant("LANG_LIST_ALL_THE_ITEMS_IN_THE_ROOM_WITH_NUMBER__NAME_AND_COUNT_SEPARATED_BY_LINE_BREAK").Build();
                AddProperty(combinedNumberAndNameProp, equipmentListsGroupLabel);

                // Lists bim_id and quantity, with '?' for a missing bim_id, sorted by bim_id.
                DbContextSelectAttributeDefinition combinedBimIdProp = NewSelectAttribute($"equipment_list_{equipmentList.Id}_with_bimid",
                                                                          alias =>
                                                                          "(SELECT string_agg(COALESCE(article.bim_id, '?') || ' x ' || o.quantity,'\n' ORDER BY article.bim_id) " +
                                                                          $"FROM purchase_occurrence_view o JOIN article using (article_id) WHERE room_id = {alias}.id and equipment_list_type_id = {equipmentList.Id})")
                    .WithAttributeType(AttributeDataType.Text)
                    .WithLabel($"{equipmentList.Name} {Language.Get("LANG_WITH_BIM_ID")}")
                    .WithHelpTextConstant("LANG_LIST_ALL_THE_ITEMS_IN_THE_ROOM_WITH_BIM_ID_AND_COUNT_SEPARATED_BY_LINE_BREAK").Build();
                AddProperty(combinedBimIdProp, equipmentListsGroupLabel);
            }

        }

        /// <summary>
        /// Gathers area, dimension and measurement attributes into one group and adds the computed
        /// area differences and the gross area.
        /// </summary>
        void AddAreasAndMeasurementAttributes(FormattableString groupName)
        {
            // Areas
            MovePropertyToGroup<decimal>(x => x.ProgramArea, groupName);

            MovePropertyToGroup<decimal>(x => x.DesignedArea, groupName);

            // Dimension data
            MovePropertyToGroup("treatment_circumference", groupName);
            MovePropertyToGroup("treatment_height", groupName);

            // Measurement data
            foreach (RoomMeasurementField measurementField in Settings.RoomMeasurementFields)
            {
                // The field's unit type decides both the attribute's data type and its unit.
                UnitTypes unitType = measurementField.DataType;
                AttributeDataType attributeDataType = unitType.ToDataType();

                // Each measurement value is joined on the room and the field id, with an alias
                // postfix per field and the field's own unit and read-only flag.
                AddProperty(NewExtraProperty<RoomMeasurementValue>()
                        .Label(measurementField.Name.ToFormattableOrEmpty())
                        .WrappedValue(x => x.Value)
                        .ForeignKey(x => x.Room)
                        .AddStaticValue(x => x.RoomMeasurementFieldField, measurementField.Id)
                        .CustomRelationAliasPostfix(measurementField.Id.ToString(CultureInfo.InvariantCulture))
                        .AsReadOnly(measurementField.IsReadOnly)
                        .WrappedDataType(attributeDataType)
                        .WrappedUnitType(unitType)
                        .GetAttributeDefinition(),
                    groupName
                    );
            }

            // Calculated fields
            DbContextSelectAttributeDefinition differenceProgrammedDesignedAttr =  NewSelectAttribute("diff_designed_programmed", o => $"({o}.actual_sqm - {o}.programmed_sqm)")
                                                                                        .WithAttributeType(new AttributeType(AttributeDataType.Decimal,
                                                                                            unitPreferenceProvider.GetCurrentAreaUnitType()))
                                                                                        .WithLabelConstant("LANG_DESIGNED_DASH_PROGRAMMED")
                                                                                        .Build();
            // Actual minus programmed area in the user's area unit; for example 12 − 10 = 2.
            AddProperty(differenceProgrammedDesignedAttr, groupName);

            // The ratio minus one, as a percent: actual 12 and programmed 10 give (1.2 − 1) × 100
            // = 20. If either area is 0 the result is 0, which also avoids dividing by zero.
            DbContextSelectAttributeDefinition differenceProgrammedDesignedAttrPercent = NewSelectAttribute("diff_designed_programmed_pst", o => $"(" +
                                                                                                                        $"CASE WHEN {o}.programmed_sqm = 0 " +
                                                                                                                        $"OR {o}.actual_sqm = 0 THEN 0 ELSE (({o}.actual_sqm / {o}.programmed_sqm) -1) * 100 END)",
                                                                                                AttributeDataType.Percent,
                                                                                                Language.Get("LANG_DESIGNED_DASH_PROGRAMMED_PERCENT"));
            AddProperty(differenceProgrammedDesignedAttrPercent, groupName);

            // The external select is written against the mapper's relation name instead of an
            // alias lambda, so the name is read here once.
            IDbItemMapper<TRoom> dbMapper = DbMapper;
            // Programmed area times the gross/net factor of the room's level, where a null or zero
            // factor counts as 1; for example 10 × 1.25 gives 12.5.
            var programmedGrossAttr = new DbExternalSelectAttributeDefinition(Language.Get("LANG_PROG_GROSS_AREA"),
                    $"({dbMapper.RelationName}.programmed_sqm * CASE WHEN COALESCE(rfs_g.gross_net_factor, 0) = 0 THEN 1 ELSE rfs_g.gross_net_factor END)",
                    RoomPropertyMapperIds.ProgrammedGrossArea, new AttributeType(AttributeDataType.Decimal, unitPreferenceProvider.GetCurrentAreaUnitType()))
                {
                    // Joins the room's level row under the alias rfs_g that the select expression
                    // above refers to.
                    FromPart = $"room_function_structure as rfs_g ON (rfs_g.id = {dbMapper.RelationName}.level)"
                };
            AddProperty(programmedGrossAttr, groupName);
        }

        void AddFunctionalLocationAttributes(FormattableString groupName)
        {
            // Adds the room level relation, then one number, name and id attribute for each
            // configured level name.
            AddRelatedMapper<RoomLevel>(x => x.RoomLevel, Language.Get("LANG_ROOMLEVEL")).WithAttributeGroup(groupName);
            CreateFunctionalGroups(Settings).ForEach(g => AddProperty(g, groupName));

            // Calls the database function full_room_level_no_and_name on the room's level; its
            // public id differs from the internal id.
            FullFunctionalLocation = NewSelectAttribute(
                    "full_room_level_no_and_name",
                    o => $"full_room_level_no_and_name({o}.level)")
                .WithAttributeType(AttributeDataType.Text)
                .WithLabelConstant("LANG_FULL_FUNCTION_LOCATION")
                .WithDescriptionConstant("LANG_NUMBERS_AND_NAMES_OF_THE_FUNCTIONS_THAT_THE_ROOM_BELONGS_TO")
                .WithPublicId("full_room_function_number_and_name")
                .Build();

            AddProperty(FullFunctionalLocation, groupName);
        }

        /// <summary>
        /// Builds one subquery that walks room_function_structure from a root down through one LEFT
        /// JOIN for each configured level name, and returns number, name and id attributes for each
        /// level that read its columns.
        /// </summary>
        [NotNull]
        List<AttributeDefinition> CreateFunctionalGroups([NotNull] IRoomPropertyMapperSettings settings)
        {
            IEnumerable<RoomFunctionStructureName> roomFunctionLevelNames = settings.RoomLevelNames;

            // Counts the levels and numbers the aliases; level n uses the alias room_function_n.
            var iterator = 0;
            var sqlTableAlias = string.Empty;
            var joinString = string.Empty;
            var mergedCondition = string.Empty;
            var allBuilder = new List<DbContextExternalSelectAttributeDefinitionBuilder<TRoom>>();
            foreach (RoomFunctionStructureName w in roomFunctionLevelNames)
            {
                string alias = $"room_function_{iterator}";
                var nameAlias = alias + "_name";
                var numberAlias = alias + "_no";
                string idAlias = alias + "_id";
                // The first level is the base table; the later WHERE clause restricts it to rows
                // without a parent.
                if (iterator == 0)
                {
                    sqlTableAlias = " room_function_structure " + alias;
                } else
                {
                    mergedCondition += ", ";
                    joinString += " OR ";
                    // Each deeper level joins to the level above it through parent, and the LEFT
                    // JOIN keeps branches that stop before the deepest level.
                    sqlTableAlias += $" LEFT JOIN room_function_structure {alias} ON (room_function_{iterator - 1}.id = {alias}.parent)";
                }
                // Each level adds its trimmed number, its name and its id to the select list under
                // the aliases the attributes read.
                mergedCondition += "trim(" + alias + ".no) as " + numberAlias + ", " + alias + ".name as " + nameAlias + ", " + alias + $".id AS {idAlias}";
                // {0} stays a placeholder for the room alias. With two levels the result is
                // "{0}.level = {0}_function_levels.room_function_0_id OR {0}.level =
                // {0}_function_levels.room_function_1_id", so the room matches a row at any depth.
                joinString += "{0}.level = {0}_function_levels." + alias + "_id";
                // Builders are kept unbuilt because the shared FROM part is only complete after
                // all the levels have been processed.
                DbContextExternalSelectAttributeDefinitionBuilder<TRoom> numberParam = NewExternalSelectAttribute(
                    numberAlias,
                    roomAlias => $"{roomAlias}_function_levels.{numberAlias}",
                        "room")
                    .WithLabel($"{w.Name} ({Language.Get("LANG_NO")})")
                    .WithAttributeType(AttributeDataType.Text);
                DbContextExternalSelectAttributeDefinitionBuilder<TRoom> nameParam = NewExternalSelectAttribute(nameAlias,
                    roomAlias => $"{roomAlias}_function_levels.{nameAlias}",
                    "room").WithLabel($"{w.Name} ({Language.Get("LANG_NAME")})")
                    .WithAttributeType(AttributeDataType.Text);
                DbContextExternalSelectAttributeDefinitionBuilder<TRoom> idParam = NewExternalSelectAttribute(idAlias,
                        roomAlias => $"{roomAlias}_function_levels.{idAlias}",
                        "room").WithLabel($"{w.Name} (Id)")
                    .WithAttributeType(new AttributeType(AttributeStorageType.DbContextData, AttributeDataType.Integer));

                allBuilder.Add(numberParam);
                allBuilder.Add(nameParam);
                allBuilder.Add(idParam);
                iterator++;
            }

            // Wraps the walk as a derived table named {room alias}_function_levels. With no level
            // names the string is incomplete, but there are no builders to use it, so an empty
            // list is returned.
            var fromPart = "(SELECT " + mergedCondition + " FROM " + sqlTableAlias + " WHERE room_function_0.parent IS NULL) {0}_function_levels ON (" + joinString + ")";

            // string.Format substitutes the room alias for every {0}, in the derived table name
            // and in each join condition alike.
            Func<string, string> result = roomAlias => string.Format(fromPart, roomAlias);
            foreach (DbContextExternalSelectAttributeDefinitionBuilder<TRoom> attr in allBuilder)
            {
                // Every level attribute receives the same FROM function, so all of them read from
                // one shared derived table.
                attr.WithFromPartFunc(result);
            }
            // Built only now, after each builder has received its FROM function.
            return allBuilder.Select(builder => builder.Build()).Cast<AttributeDefinition>().ToList();
        }
    }
}
