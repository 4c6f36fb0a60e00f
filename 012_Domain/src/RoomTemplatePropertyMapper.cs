/*
 * Builds the attribute set for room templates. It starts from the database-mapped details and adds
 * one property per configured core field, plus creator and update history, document and image
 * flags, zone and classification relations, and usage counts. When the user may read equipment, it
 * also adds per-equipment-list history and counts, and it ends with the dynamic data attributes
 * from the settings' cache. Most computed attributes are SQL subqueries built by a lambda that
 * receives the room table alias and formats it into the query text. Each attribute is put in a
 * group by passing a translated label, so the group labels and the custom group order both come
 * from Language.Get. RdsCountProperty and the equipment-list counts are kept as members so those
 * attributes can be found again after construction.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using Domain.DynGui;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.ORM.Relations;
using Languages;

namespace Domain {
    public class RoomTemplatePropertyMapper : ItemPropertyMapper<RoomTemplate> {
        public IAttributeDefinition RdsCountProperty { get; }
        public IRoomTemplatePropertyMapperSettings Settings { get; }
        private Dictionary<int, IAttributeDefinition> equipmentListsCountProperties { get; }
        /// <summary>
        /// This property is expression-bodied, so each read builds a new definition. Its value is
        /// the newest time among the latest entries of the three log tables, or NULL when none of
        /// them has a row.
        /// </summary>
        public DbContextSelectAttributeDefinition UpdatedProperty => NewSelectAttribute("standard_room_updated", roomAlias => "(SELECT time FROM (" + string.Format(LastUpdatedQuery, roomAlias) + ") as foo)", AttributeDataType.DateTime, Language.Get("LANG_UPDATED"));
        /// <summary>
        /// Joins the newest log entry's username to users and concatenates first and last name with
        /// a space between them.
        /// </summary>
        public DbContextSelectAttributeDefinition UpdatedByProperty => NewSelectAttribute("standard_room_updated_by", roomAlias => "(SELECT u.first_name || ' ' ||u.last_name FROM (" + string.Format(LastUpdatedQuery, roomAlias) + ") as foo JOIN users u USING (username))", AttributeDataType.Longstring, Language.Get("LANG_UPDATED_BY"));
        public IReadOnlyDictionary<int, IAttributeDefinition> EquipmentListsCountProperties => this.equipmentListsCountProperties;

        /// <summary>
        /// {0} is the room alias filled in by string.Format. Each branch keeps its own table's
        /// latest entry, and the outer ORDER BY and LIMIT keep the newest of these, up to three.
        /// For example, entries at 10:00 and 12:00, with nothing in the third table, yield the
        /// 12:00 row.
        /// </summary>
        private const string LastUpdatedQuery = "(SELECT username, time FROM log_standard_room WHERE room={0}.id ORDER BY time DESC LIMIT 1) UNION ALL (SELECT username, time FROM log_rfp_data_std_room WHERE room={0}.id ORDER BY time DESC LIMIT 1) UNION ALL (SELECT username, time FROM log_article_std_room_quantity WHERE room_id={0}.id ORDER BY time DESC LIMIT 1) ORDER BY time DESC LIMIT 1";
        public RoomTemplatePropertyMapper(IItemPropertyMapperFactory mapperFactory, IRoomTemplatePropertyMapperSettings settings, IUserPermission user) : base(mapperFactory) {
            Settings = settings;
            this.equipmentListsCountProperties = new Dictionary<int, IAttributeDefinition>();

            AddAllPropertiesFromDbMapper(Language.Get("LANG_STANDARDROOM_DETAILS"));

            // These labels must match the strings later passed to AddProperty and
            // WithAttributeGroupConstant, because groups are identified by their translated text.
            this.SetCustomGroupOrder(new[] { Language.Get("LANG_STANDARDROOM_DETAILS"), Language.Get("LANG_ZONES"), Language.Get("LANG_CLASSIFICATIONS_AND_STATUSES"), Language.Get("LANG_RDS_VALUES"), Language.Get("LANG_TEMPLATE_USAGE"), Language.Get("LANG_PICTURES_AND_DOCUMENTS"), Language.Get("LANG_HISTORY") });

            foreach (var sf in settings.CoreFields)
            {
                // Reads RoomTemplateCoreValue.Value joined on the room foreign key and restricted
                // to rows whose name equals this core field's name.
                var roomCoreValueAttribute = NewExtraProperty<RoomTemplateCoreValue>()
                    .Label(sf.Name.ToFormattableOrEmpty())
                    .WrappedValue(x=>x.Value)
                    .ForeignKey<RoomTemplate>(x => x.RoomTemplate)
                    .AddStaticValue(x=>x.RoomTemplateCoreFieldType, sf.Name);
                // Using the field id as the relation alias postfix gives each core field its own
                // join instead of one shared alias. Read-only status follows the field's setting.
                AddProperty(roomCoreValueAttribute.CustomRelationAliasPostfix(sf.Id.ToString(CultureInfo.InvariantCulture)).AsReadOnly(sf.IsReadOnly).GetAttributeDefinition(),
                    Language.Get("LANG_STANDARDROOM_DETAILS"));
            }

            AddRelatedMapper<GaltenixUser>(x => x.CreatedBy, Language.Get("LANG_CREATED_BY")).WithAttributeGroupConstant("LANG_HISTORY");
            AddProperty(UpdatedProperty, Language.Get("LANG_HISTORY"));
            AddProperty(UpdatedByProperty, Language.Get("LANG_HISTORY"));

            // EXISTS stops at the first matching file, so it only tells whether files exist; the
            // count below gives the number.
            var hasDocs = NewSelectAttribute("has_docs", alias => string.Format("EXISTS(SELECT 1 FROM standard_room_file_map file WHERE file.room_id = {0}.id LIMIT 1)", alias), AttributeDataType.Bool, Language.Get("LANG_HAS_DOCUMENTS"));
            AddProperty(hasDocs, Language.Get("LANG_PICTURES_AND_DOCUMENTS"));

            var docCountProperty = NewSelectAttribute("no_docs", alias => string.Format("(SELECT COUNT(*) FROM standard_room_file_map file WHERE file.room_id = {0}.id)", alias), AttributeDataType.Integer, Language.Get("LANG_NUMBER_OF_DOCUMENTS"));
            AddProperty(docCountProperty, Language.Get("LANG_PICTURES_AND_DOCUMENTS"));

            // Zone types are sorted by name, so their attributes appear alphabetically. Each type
            // adds a relation through the map table, fixed to that type's id.
            foreach (var roomGroupType in settings.RoomGroupTypes.OrderBy(x => x.Name))
            {
                AddRelatedMapper<RoomGroup, RoomGroupRoomTemplateMap>(
                        map => map.RoomGroup,
                        NewExtraProperty<RoomGroupRoomTemplateMap>()
                            .ForeignKey(x => x.RoomTemplateId)
                            .AddStaticValue(x => x.RoomGroupTypeId, roomGroupType.Id)
                    , roomGroupType.Name.ToFormattableOrEmpty()).WithAttributeGroupConstant("LANG_ZONES");
                // The extra related mapper is looked up by the same type id used as the static
                // value above. The options callback ignores the passed templates and lists every
                // group of the type, shown by name.
                GetExtraRelatedMapper<RoomGroup>(roomGroupType.Id).AsDynamicValueOptionsAttribute<RoomTemplate, string>(roomGroupType.Name.ToFormattableOrEmpty(),
                    FormattableStringFactory.Create("{0} {1}", Language.Get("LANG_ZONES"), Language.Get("LANG_FOLLOWS_RDS_ATTACHMENT")),
                    roomTemplates => settings.GetRoomGroupsForRoomGroupType(roomGroupType).AsList(),
                    g => g.Name,
                    true);
            }

            // Statuses use the same map-table pattern as zones, but their options depend on the
            // selected templates through GetAvailableClassificationEntries and are shown by
            // DisplayValue.
            foreach (var classificationType in settings.StatusTypes) {
                AddRelatedMapper<ClassificationEntry, RoomTemplateClassificationMap>(
                        map => map.ClassificationEntry,
                        NewExtraProperty<RoomTemplateClassificationMap>()
                            .ForeignKey(x => x.RoomTemplateId)
                            .AddStaticValue(x => x.ClassificationTypeId, classificationType.Id)
                    , classificationType.Name.ToFormattableOrEmpty()).WithAttributeGroupConstant("LANG_CLASSIFICATIONS_AND_STATUSES");
                GetExtraRelatedMapper<ClassificationEntry>(classificationType.Id).AsDynamicValueOptionsAttribute<RoomTemplate, string>(classificationType.Name.ToFormattableOrEmpty(), Language.Get("LANG_STATUS"),
                                roomTemplates => settings.GetAvailableClassificationEntries(roomTemplates, classificationType).AsList(),
                                entry => entry.DisplayValue, false
                );
            }

            // Classification types get only the relation, with no dynamic options attribute.
            foreach (var classificationType in settings.ClassificationTypes) {
                AddRelatedMapper<ClassificationEntry, RoomTemplateClassificationMap>(
                        map => map.ClassificationEntry,
                        NewExtraProperty<RoomTemplateClassificationMap>()
                            .ForeignKey(x => x.RoomTemplateId)
                            .AddStaticValue(x => x.ClassificationTypeId, classificationType.Id)
                    , classificationType.Name.ToFormattableOrEmpty()).WithAttributeGroupConstant("LANG_CLASSIFICATIONS_AND_STATUSES");
            }

            // COALESCE turns a NULL note into '', so both NULL and '' give false, while any
            // non-empty text gives true.
            AddProperty(NewSelectAttribute("has_note", alias => string.Format("(COALESCE({0}.room_note, '') <> '')", alias), AttributeDataType.Bool, Language.Get("LANG_HAS_NOTE")), Language.Get("LANG_VARIOUS"));
            AddProperty(NewSelectAttribute("has_images", alias => string.Format("EXISTS(SELECT 1 FROM standard_room_image img WHERE img.room_id = {0}.id LIMIT 1)", alias), AttributeDataType.Bool, Language.Get("LANG_HAS_IMAGES")), Language.Get("LANG_PICTURES_AND_DOCUMENTS"));
            // Counts the rooms whose rfp_standard_room points at this template.
            RdsCountProperty = NewSelectAttribute("rfp_dependent_room_count", alias => string.Format("(SELECT count(id) FROM room WHERE rfp_standard_room = {0}.id)", alias), AttributeDataType.Integer, FormattableStringFactory.Create("{0}: {1}", Language.Get("LANG_ROOM_COUNT"), Language.Get("LANG_RFP")));
            // The cast is needed because the member is typed as the interface.
            AddProperty((AttributeDefinition)RdsCountProperty, Language.Get("LANG_TEMPLATE_USAGE"));

            // Without read permission, no equipment attributes are added and
            // EquipmentListsCountProperties stays empty.
            if (user.EquipmentRights.HasReadPermission()) {
                foreach (var equipmentListType in settings.EquipmentListTypes) {
                    // The id is copied to a local that the lambdas format into the SQL as {1},
                    // next to the alias as {0}.
                    var eqListId = equipmentListType.Id;
                    // Takes the newest version_start for this template and equipment list, or NULL
                    // when there is none.
                    AddProperty(NewSelectAttribute("YYequipment_type_modified_" + equipmentListType.Id, alias => string.Format("(SELECT version_start FROM article_std_room_quantity_version WHERE room_id={0}.id AND equipment_list_type_id = {1} ORDER BY version_start DESC LIMIT 1)", alias, eqListId), AttributeDataType.DateTime, FormattableStringFactory.Create("{0}", equipmentListType.Name + ": " + Language.Get("LANG_CHANGED"))), Language.Get("LANG_HISTORY"));
                    AddProperty(NewSelectAttribute("YYequipment_type_modified_by_" + equipmentListType.Id, alias => string.Format("(SELECT username FROM article_std_room_quantity_version WHERE room_id={0}.id AND equipment_list_type_id = {1} ORDER BY version_start DESC LIMIT 1)", alias, eqListId), AttributeDataType.Longstring, FormattableStringFactory.Create("{0}", equipmentListType.Name + ": " + Language.Get("LANG_CHANGED_BY"))), Language.Get("LANG_HISTORY"));
                    // Counts the room_equipment_type rows for this template and list. The id
                    // suffix on the name keeps each list's attribute distinct.
                    var equipmentCountAttribute = NewSelectAttribute("YYequipment_type_count_" + equipmentListType.Id, alias => String.Format("(SELECT count(*) FROM room_equipment_type WHERE standard_room_id={0}.id AND equipment_list_type_id = {1})", alias, eqListId), AttributeDataType.Integer, FormattableStringFactory.Create("{0}: {1}", Language.Get("LANG_ROOM_COUNT"), equipmentListType.Name));
                    AddProperty(equipmentCountAttribute, Language.Get("LANG_TEMPLATE_USAGE"));
                    // Dictionary.Add throws if two equipment list types share an id.
                    equipmentListsCountProperties.Add(equipmentListType.Id, equipmentCountAttribute);
                }
            }

            // Names join "dyn_rfp_" with the flag, group, group element and field numbers without
            // separators; flag 1, group 2, element 3 and field 4 give "dyn_rfp_1234". "room"
            // matches the foreign key column in RoomTemplateRDSDataMapper, and each label is the
            // flag's name.
            var rdsAttributes = settings.RdsCache.BuildDynamicDataAttributes<RoomTemplate, RoomTemplateRDSData>((flag, g) => flag.Name.ToFormattableOrEmpty(), "room", cache => "dyn_rfp_" + cache.FlagNo + cache.GroupNo + cache.GroupElementNo + cache.FieldNo, null);
            this.AddPropertiesToGroup(rdsAttributes, Language.Get("LANG_RDS_VALUES"));

        }
    }
}
