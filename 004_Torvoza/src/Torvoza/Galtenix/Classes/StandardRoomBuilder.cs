/*
 * Builds the attribute set used to load and edit standard rooms. It mixes fixed standard_room
 * columns with attributes discovered at run time from description fields, zone types and RFP field
 * definitions, and joins each in through its own alias and named parameters.
 * DbDynamicAttributeDefinition maps an RFP field type to a value column and data type, and its
 * value definitions check assigned values. DynDataDbItem or StandardRoomDescription then hold the
 * edited values. BuildAttributes runs its lookup queries on every call, so the list reflects the
 * database at that moment.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Torvoza.Galtenix.Library;
using Infrastructure;
using Infrastructure.ORM.Attribute;
using Torvoza.Galtenix.ORM;
using Infrastructure.Units;
using DBUtil = Infrastructure.Data.DBUtil;

namespace Torvoza.Galtenix.Classes
{
    using Item;
    using IL = Language.Language;

    public class StandardRoomBuilder : DbItemBuilder<StandardRoom>
    {
        /// <summary>
        /// Column names reused below; ID and NAME also index the rows of the lookup queries.
        /// </summary>
        public const string ID = "id";
        public const string NAME = "name";
        public const string CODE = "room_func_no";
        public const string AREA = "programmed_sqm";

        /// <summary>
        /// Private, so instances come from NewInstance; rows whose template_type is set are
        /// excluded.
        /// </summary>
        private StandardRoomBuilder(ProjectBase project) : base(project, "standard_room t", "room_func_no")
        {
            WherePart = "WHERE template_type IS NULL";
        }

        public static StandardRoomBuilder NewInstance(ProjectBase project)
        {
            return new StandardRoomBuilder(project);
        }

        protected override List<DbAttributeDefinition> BuildAttributes()
        {
            List<DbAttributeDefinition> attributes = new List<DbAttributeDefinition>();

            attributes.Add(new DbSerialAttributeDefinition(IL.GetLang("LANG_TEMPLATE_ID"), "t", ID));

            DbAttributeDefinition attribute = new DbValueAttributeDefinition(IL.GetLang("LANG_CODE"), "t", CODE, true, false, new AttributeType(AttributeDataType.String));
            attribute.IsReturningAttribute = true;
            attributes.Add(attribute);

            attributes.Add(new DbValueAttributeDefinition(IL.GetLang("LANG_NAME"), "t", NAME, false, true, new AttributeType(AttributeDataType.String)));
            attributes.Add(new DbValueAttributeDefinition(IL.GetLang("LANG_DESCRIPTION"), "t", "description", false, true, new AttributeType(AttributeDataType.String)));
            attributes.Add(new DbValueAttributeDefinition(IL.GetLang("LANG_PROG_SQM_LONG"), "t", AREA, false, false, new AttributeType(AttributeDataType.Decimal)));
            attributes.Add(new DbValueAttributeDefinition(IL.GetLang("LANG_NOTE"), "t", "room_note", false, true, new AttributeType(AttributeDataType.String)));

            // One external attribute is added per description field, in position-then-name order;
            // a failed query adds none.
            CSQLQuery query = CSQLQuery.ExecuteQuery("SELECT * FROM standard_room_description_field ORDER BY position, name", null, ExecuteMethod.ToTable, ErrorHandling.UI);

            if (query.Success)
            {
                foreach (DataRow row in query)
                {
                    string descriptionName = row[NAME].ToString();
                    // The prefix uses the field id, so id 7 gives standard_room_description_7. It
                    // serves as the table alias and as the join parameter name that is bound to
                    // the field name.
                    string relationPrefix = "standard_room_description_{0}".FormatWith(DBUtil.ToInt(row[ID]));

                    // The read-only state comes from the field's read_only column, which the cast
                    // expects to be a non-null boolean.
                    StandardRoomDescriptionExternalAttributeDefinition descriptionAttribute =
                        new StandardRoomDescriptionExternalAttributeDefinition(descriptionName, relationPrefix, "value", (bool)row["read_only"], new AttributeType(AttributeDataType.String))
                        {
                            RoomDescriptionName = descriptionName,
                            FromPart = string.Format("standard_room_description {0} ON ({0}.room=t.id AND {0}.name=:{0})", relationPrefix),
                            JoinParameters = new Dictionary<string, object> { { relationPrefix, descriptionName } }
                        };

                    attributes.Add(descriptionAttribute);
                }
            }

            // The group is assigned here, after the descriptions and before the zones, so only
            // fixed columns and description fields land in the details group.
            string group = IL.GetLang("LANG_DETAILS");

            foreach (DbAttributeDefinition definition in attributes)
                definition.AttributeGroup = group;

            query = CSQLQuery.ExecuteQuery("SELECT * FROM zone_type ORDER BY name", null, ExecuteMethod.ToTable, ErrorHandling.UI);
            group = IL.GetLang("LANG_ZONES");

            if (query.Success)
            {
                foreach (DataRow row in query)
                {
                    string zoneType = row[NAME].ToString();
                    // For zone type id 3, the parameter is room_zone_3 and the alias is
                    // room_zone_3_std_room. COALESCE turns a room without that zone mapping into
                    // an empty string.
                    string parameterName = "room_zone_{0}".FormatWith(DBUtil.ToInt(row[ID]));
                    string tableAlias = parameterName + "_std_room";
                    string selectPart = string.Format("COALESCE({0}.zone,'')", tableAlias);
                    string fromPart = string.Format("zone_std_room_map {0} ON ({0}.room = t.id and {0}.zone_type = :{1})", tableAlias, parameterName);

                    DbExternalSelectAttributeDefinition zoneAttribute = new DbExternalSelectAttributeDefinition(zoneType, selectPart, parameterName, new AttributeType(AttributeDataType.String));
                    zoneAttribute.FromPart = fromPart;
                    zoneAttribute.JoinParameters = new Dictionary<string, object> { { parameterName, zoneType } };
                    zoneAttribute.AttributeGroup = group;
                    attributes.Add(zoneAttribute);
                }
            }

            // Loads only non-GUI RFP fields whose type is not B, in layout order of flag, column,
            // row, element and field.
            query = CSQLQuery.ExecuteQuery("SELECT *, rfp_flag.name as rfp_flag_name, get_rfp_fieldgroup_name(flag_no, group_no, group_element_no, field_no) AS fieldgroup_name " +
                                           "FROM rfp_field NATURAL JOIN rfp_group NATURAL JOIN rfp_group_element NATURAL JOIN rfp_flag " +
                                           "WHERE is_gui IS FALSE AND type != 'B' " +
                                           "ORDER BY flag_position, pos_column, pos_row, group_element_position, field_position",
                                           ExecuteMethod.ToTable);

            Dictionary<string, string> fieldGroupLabels = new Dictionary<string, string>();

            while (query.Success && !query.EOF)
            {
                // data_type becomes a unit type only if it is a defined UnitTypes value; otherwise
                // the enum default is kept.
                UnitTypes unitType = default(UnitTypes);
                int dataType = query.FieldGetIntByName("data_type");

                if (Enum.IsDefined(typeof(UnitTypes), dataType))
                    unitType = (UnitTypes)dataType;

                StandardRfpAttributeDefinition rfpAttribute = new StandardRfpAttributeDefinition(
                    query.FieldGetStringByName("fieldgroup_name"),
                    query.FieldGetStringByName("type"),
                    query.FieldGetStringByName("flag_no"),
                    query.FieldGetStringByName("group_no"),
                    query.FieldGetStringByName("group_element_no"),
                    query.FieldGetStringByName("field_no"),
                    unitType);

                string groupLabel = "RDS: {0}".FormatWith(query.FieldGetStringByName("rfp_flag_name"));

                // Labels are kept in the dictionary, so every field of the same flag shares one
                // group string instance.
                if (!fieldGroupLabels.ContainsKey(groupLabel))
                    fieldGroupLabels.Add(groupLabel, groupLabel);

                rfpAttribute.AttributeGroup = fieldGroupLabels[groupLabel];
                attributes.Add(rfpAttribute);

                // Advances one row; the loop ends at EOF or on a failed query.
                query.Skip(1);
            }

            // Reached even when the query failed, since the loop is then skipped.
            query.Close();

            // Three computed counts show how many rooms or equipment types reference this standard
            // room through RFP, equipment and room covering links.
            group = IL.GetLang("LANG_ATTACHED_COUNTS");

            attribute = new DbSelectAttributeDefinition(IL.GetLang("LANG_RDS_ATTACHED"), "(SELECT count(id) FROM room WHERE rfp_standard_room=t.id)", "rfp_dependent_room_count", new AttributeType(AttributeDataType.Long));
            attribute.AttributeGroup = group;
            attributes.Add(attribute);

            attribute = new DbSelectAttributeDefinition(IL.GetLang("LANG_EQUIPMENT_ATTACHED"), "(SELECT count(*) FROM room_equipment_type WHERE standard_room_id=t.id)", "equipment_dependent_room_count", new AttributeType(AttributeDataType.Long));
            attribute.AttributeGroup = group;
            attributes.Add(attribute);

            attribute = new DbSelectAttributeDefinition(IL.GetLang("LANG_ROOM_COVERINGS_ATTACHED"), "(SELECT count(id) FROM room WHERE room_surface_treatment_standard_room=t.id)", "rst_dependent_room_count", new AttributeType(AttributeDataType.Long));
            attribute.AttributeGroup = group;
            attributes.Add(attribute);

            return attributes;
        }

        protected override void AfterNewCreated(StandardRoom newRoom)
        {
            // New rooms get a programmed area of 0 set explicitly.
            newRoom.SetValue(AREA, 0);
        }
    }

    /// <summary>
    /// Holds one description value; it is editable only for users whose RoomRights equals 1.
    /// </summary>
    public class StandardRoomDescription : DbItem
    {
        public override bool IsEditable
        {
            get { return ProjectBase.CurrentInstance.CurrentUser.RoomRights == 1; }
        }

        protected override string DbRelationName
        {
            get { return "standard_room_description"; }
        }
    }

    public class StandardRoomDescriptionExternalAttributeDefinition : RoomDescriptionExternalAttributeDefinition
    {
        public StandardRoomDescriptionExternalAttributeDefinition(string name, string databaseRelationPrefix, string databaseAttribute, bool isReadOnly, AttributeType attributeType)
            : base(name, databaseRelationPrefix, databaseAttribute, isReadOnly, attributeType)
        {
            // StringId uses the description name, while the join alias uses the field id.
            StringId = "standard_room_description_" + name;
        }

        /// <summary>
        /// Edited values are held in StandardRoomDescription items.
        /// </summary>
        protected override Torvoza.Galtenix.ORM.DbItem CreateValueItem()
        {
            return new StandardRoomDescription();
        }
    }

    public class ZoneValueAttributeDefinition : DbValueAttributeDefinition
    {
        public ZoneValueAttributeDefinition(string label, string databaseRelationAlias, bool isReadOnly, IList<string> existingZones) : base(label, databaseRelationAlias, "zone", isReadOnly, false, new AttributeType(AttributeDataType.String))
        {
            // Zones keeps the caller's list itself, so ReloadZones changes that list in place.
            Zones = existingZones;
        }

        public IList<string> Zones { get; private set; }

        /// <summary>
        /// Refills Zones with every zone name whose zone_type equals this attribute's Label; if the
        /// query fails, the list is left empty.
        /// </summary>
        public void ReloadZones()
        {
            Zones.Clear();

            CSQLQuery query = CSQLQuery.ExecuteQuery("SELECT name FROM zone where zone_type=?", new object[] { Label });

            if (!query.Success) 
                return;

            foreach (DataRow row in query) 
                Zones.Add( DBUtil.ToString( row[ "name" ] ) );
        }
    }

    public abstract class DbDynamicAttributeDefinition : DbExternalAttributeDefinition
    {
        public DbDynamicAttributeDefinition(string name, string fieldValueType, string flagNo, string groupNo, string groupElementNo, string fieldNo, string tableAlias, object dataEnum, object guiNumber, string dynDataTable, bool isReadOnly, UnitTypes unitType)
        {
            IsDefaultIncludedInLoad = false;

            string dbValueTableForDynamicData;
            AttributeDataType attributeDataType;

            // Maps the field type code to the column that holds its value and to the data type. l
            // or L are logical, N is numeric, and X, D, C, R and P are text; any other code
            // throws.
            switch (fieldValueType)
            {
                case "l":
                case "L":
                    dbValueTableForDynamicData = "logical_data";
                    attributeDataType = AttributeDataType.Bool;
                    break;
                case "N":
                    dbValueTableForDynamicData = "numeric_data";
                    attributeDataType = AttributeDataType.Decimal;
                    break;
                case "X":
                    dbValueTableForDynamicData = "text_data";
                    attributeDataType = AttributeDataType.String;
                    // X fields are forced read-only, whatever the caller passed.
                    isReadOnly = true;
                    break;
                case "D":
                case "C":
                case "R":
                case "P":
                    dbValueTableForDynamicData = "text_data";
                    attributeDataType = AttributeDataType.String;
                    break;
                default:
                    throw new ApplicationException(string.Format("Not supported type for dynamic field: {0}", fieldValueType));
            }

            IsReadOnly = isReadOnly;
            AttributeType = new AttributeType(attributeDataType, unitType);
            StringId = tableAlias;
            Label = name;
            // Selects, for example, dyn_rfp_1234.numeric_data and exposes it under the alias.
            SetSelectAttrib(string.Format("{0}.{1}", tableAlias, dbValueTableForDynamicData));
            SetSelectAs(tableAlias);
            DynDataTable = dynDataTable;

            // Only R fields get option checking; the others use the plain value definition.
            if (fieldValueType == "R")
            {
                ValueAttributeDefinition = new DbDynOptionsValueAttributeDefinition(name, dbValueTableForDynamicData,
                                                                                    isReadOnly,
                                                                                    AttributeType, dataEnum, guiNumber);
            }
            else
            {
                ValueAttributeDefinition = new DbDynValueAttributeDefinition(name, dbValueTableForDynamicData, isReadOnly, AttributeType);
            }

            // The type is read back from the value definition, so both hold the same
            // AttributeType.
            AttributeType = ValueAttributeDefinition.AttributeType;

            // Parameter names carry the alias prefix, so several dynamic attributes can join in
            // one query without clashing. For example, alias dyn_rfp_1234 gives
            // dyn_rfp_1234_flag_no.
            JoinParameters = new Dictionary<string, object>
                                 {
                                     { string.Format("{0}_flag_no", tableAlias), flagNo },
                                     { string.Format("{0}_group_no", tableAlias), groupNo },
                                     { string.Format("{0}_group_element_no", tableAlias), groupElementNo },
                                     { string.Format("{0}_field_no", tableAlias), fieldNo }
                                 };

            FlagNo = flagNo;
            GroupNo = groupNo;
            GroupElementNo = groupElementNo;
            FieldNo = fieldNo;
        }

        public string FlagNo { get; private set; }

        public string GroupNo { get; private set; }

        public string GroupElementNo { get; private set; }

        public string FieldNo { get; private set; }

        /// <summary>
        /// Write-only, and used only for decimal attributes. Spaces are removed and the digits
        /// after a comma that directly precede a closing brace become the precision, so {9, 2} sets
        /// 2. Non-matching values leave the precision unchanged.
        /// </summary>
        public string GuiChar { 
            set
            {
                if (AttributeType.StorageType == AttributeStorageType.DecimalNumber && string.IsNullOrEmpty(value) == false)
                {
                    value = value.Replace(" ", string.Empty);
                    System.Text.RegularExpressions.Match regexMatch = System.Text.RegularExpressions.Regex.Match(value, ",(\\d+)}");
                    if (regexMatch.Success && string.IsNullOrEmpty(regexMatch.Groups[1].Value) == false)
                        AttributeType.DecimalPrecision = Convert.ToInt32(regexMatch.Groups[1].Value);
                }
            }
        }

        private string DynDataTable { get; set; }

        protected override Torvoza.Galtenix.ORM.DbItem CreateValueItem()
        {
            // Value items use the dynamic data table named at construction.
            return new DynDataDbItem(DynDataTable);
        }
    }

    public class DbDynOptionsValueAttributeDefinition : DbDynValueAttributeDefinition
    {
        private readonly List<string> validOptions;

        public DbDynOptionsValueAttributeDefinition(string label, string databaseAttributeName, bool isReadOnly, AttributeType attributeType, object dataEnum, object guiNum)
            : base(label, databaseAttributeName, isReadOnly, attributeType)
        {
            validOptions = null;

            // Options apply only when guiNum is from 1 to 5. Otherwise validOptions stays null,
            // and any value the base accepts passes.
            if (Convert.ToInt32(guiNum) <= 5 && Convert.ToInt32(guiNum) > 0)
            {
                validOptions = new List<string>();

                // A DBNull enum leaves the list empty and a string array is used as is. A
                // two-dimensional array contributes its second column per row, so {{a,A},{b,B}}
                // gives A and B. Anything else throws.
                if (dataEnum != DBNull.Value)
                {
                    if (dataEnum is string[])
                    {
                        validOptions.AddRange((IEnumerable<string>)dataEnum);
                    }
                    else if (dataEnum is string[,])
                    {
                        var stringArray = (string[,])dataEnum;
                        int length = stringArray.GetLength(0);

                        for(int i = 0; i < length; ++i)
                            validOptions.Add(stringArray[i, 1]);
                    }
                    else
                    {
                        throw new ApplicationException(string.Format("Unable to extract options value for dynamic field: {0}, data enum {1}", label, dataEnum));
                    }
                }

                // Options are trimmed, and an empty string is added so clearing the value is
                // always accepted.
                validOptions = validOptions.Select(s => s.Trim()).ToList();
                validOptions.Add(string.Empty);
            }
        }

        public override bool CanAssignData(object valueToAssign, out string errorMessage)
        {
            if (base.CanAssignData(valueToAssign, out errorMessage) == false)
                return false;

            if (validOptions != null)
            {
                // Matching is exact and case-sensitive on the string form. Options A and B accept
                // A or an empty value but reject a, with a message listing 'A', 'B', ''.
                string convertedValueToAssign = Convert.ToString(valueToAssign);

                if (validOptions.Contains(convertedValueToAssign) == false)
                {
                    errorMessage = string.Format("'{0}' is not an valid option. Choose one of: '{1}'", convertedValueToAssign, string.Join("', '", validOptions.ToArray()));
                    return false;
                }
            }

            errorMessage = string.Empty;
            return true;
        }
    }

    public class DbDynValueAttributeDefinition : DbValueAttributeDefinition
    {
        /// <summary>
        /// Passes an empty relation alias to the base.
        /// </summary>
        public DbDynValueAttributeDefinition(string label, string databaseAttributeName, bool isReadOnly, AttributeType attributeType)
            : base(label, string.Empty, databaseAttributeName, isReadOnly, false, attributeType)
        {
        }
    }

    /// <summary>
    /// Generic item whose relation name is set at construction; it is always editable.
    /// </summary>
    public class DynDataDbItem : DbItem
    {
        private readonly string relationName;

        public DynDataDbItem(string relationName)
        {
            this.relationName = relationName;
        }

        public override bool IsEditable
        {
            get { return true; }
        }

        protected override string DbRelationName
        {
            get { return relationName; }
        }
    }
}
