/*
 * Maps the RoomLevel entity onto the room_function_structure table for the ORM. The constructor
 * registers stored columns, parent and room relations, and SQL-computed attributes that are built
 * per table alias from database functions and the room_function_structure_tree_helper table. The
 * Get…AttributeDefinition methods return extra count columns for callers to add to queries. They
 * are built on each call, not in the constructor.
 */
using System;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Domain
{
    public class RoomLevelMapper : DbItemMapper<RoomLevel>
    {
        /// <summary>
        /// Attribute keys that other code can use to refer to these attributes without repeating
        /// the literal strings.
        /// </summary>
        public static readonly string IdPropertyId = "id";
        public static readonly string NumberPropertyId = "no";
        public static readonly string NamePropertyId = "name";
        public static readonly string ProjectIdPropertyId = "project_id";
        public static readonly string FullNumberPropertyId = "full_room_level_no";
        public static readonly string NumberAndNamePropertyId = "number_and_name";
        public static readonly string RoomLevelDepthPropertyId = "room_level_depth";
        public static readonly string GrossAreaPropertyId = "gross_area";
        public static readonly string NetAreaPropertyId = "net_area";
        public static readonly string GrossNetFactorPropertyId = "gross_net_factor";
        public static readonly string GrossNetFactorAsPercentPropertyId = "gross_net_factor_as_percent";
        public static readonly string DesignedGrossAreaPropertyId = "designed_gross_area";
        public static readonly string MaxDescendantDepthPropertyId = "max_descendant_depth";
        public static readonly string ChildRoomLevelCount = "child_room_level_count";

        /// <summary>
        /// The table name passed here is the relation that every {0} alias in the SQL snippets
        /// below points at.
        /// </summary>
        public RoomLevelMapper() : base("room_function_structure")
        {
            // The id comes from a serial column, so the database assigns it on insert.
            this.SerialId(IdPropertyId).BindTo(x => x.Id)
                .WithLabelConstant("LANG_ID");

            // This is the column that RoomLevelMapperBuilder filters on to limit loaded levels to
            // one project.
            this.Value(ProjectIdPropertyId).BindTo(x => x.ProjectId)
                .WithLabelConstant("LANG_PROJECT_ID")
                .WithAttributeType(new AttributeType(AttributeStorageType.Text, AttributeDataType.Text))
                .NotNullable();

            this.Value(NumberPropertyId).BindTo(x => x.Number)
                .WithLabelConstant("LANG_NUMBER")
                .NotNullable();

            this.Value(NamePropertyId).BindTo(x => x.Name)
                .WithLabelConstant("LANG_NAME");

            this.Value("color").BindTo(x => x.Color)
                .WithLabelConstant("LANG_COLOR")
                .WithAttributeType(AttributeDataType.Color);

            this.Value("parent").BindTo(x => x.ParentId)
                .WithLabelConstant("LANG_PARENT")
                .WithAttributeType(AttributeDataType.Integer);

            // This attribute and the net area below are declared without BindTo, so they are
            // described as columns but not copied to a RoomLevel property.
            this.Value(GrossAreaPropertyId)
                .WithLabelConstant("LANG_GROSS")
                .WithDescriptionConstant("LANG_TOOLTIP_ROOM_LEVEL_GROSS")
                .WithGroupLabelConstant("LANG_PLANNED_AREAS_ON_FUNCTIONS")
                .WithAttributeType(AttributeDataType.Double)
                .NotNullable()
                .SetNumberOfDigits(9)
                .SetDecimalPrecision(0);

            this.Value(NetAreaPropertyId)
                .WithLabelConstant("LANG_NET")
                .WithDescriptionConstant("LANG_TOOLTIP_ROOM_LEVEL_NET")
                .WithGroupLabelConstant("LANG_PLANNED_AREAS_ON_FUNCTIONS")
                .WithAttributeType(AttributeDataType.Double)
                .NotNullable()
                .SetNumberOfDigits(9)
                .SetDecimalPrecision(0);

            // Eight digits with three decimals allows stored factors of up to 99999.999.
            this.Value(GrossNetFactorPropertyId).BindTo(x => x.GrossNetFactor)
                .WithLabelConstant("LANG_GROSS_NET_FACTOR")
                .WithDescriptionConstant("LANG_TOOLTIP_ROOM_LEVEL_GROSS_NET_FACTOR")
                .WithGroupLabelConstant("LANG_PLANNED_AREAS_ON_FUNCTIONS")
                .WithAttributeType(AttributeDataType.Decimal)
                .NotNullable()
                .SetNumberOfDigits(8)
                .SetDecimalPrecision(3);

            // A factor of 1.15 gives (1.15 - 1) * 100 = 15. Factors of 0 and 1 both give 0, so an
            // unset factor never shows as -100. AsReturning marks the value as computed by the
            // database rather than written by the mapper.
            this.SelectAttribute(GrossNetFactorAsPercentPropertyId,
                    @alias =>
                        string.Format("CASE WHEN {0}.gross_net_factor = 0 or {0}.gross_net_factor = 1 THEN 0 ELSE ({0}.gross_net_factor - 1) * 100 END",
                            @alias))
                .BindTo(x => x.GrossNetFactorAsPercent)
                .WithLabelConstant("LANG_GROSS_NET_FACTOR_AS_PERCENT")
                .WithDescriptionConstant("LANG_TOOLTIP_ROOM_LEVEL_GROSS_NET_FACTOR_AS_PERCENT")
                .WithGroupLabelConstant("LANG_PLANNED_AREAS_ON_FUNCTIONS")
                .WithAttributeType(AttributeDataType.Decimal)
                .SetNumberOfDigits(5)
                .SetDecimalPrecision(1)
                .AsReturning();

            this.Value(DesignedGrossAreaPropertyId).BindTo(x => x.DesignedGrossArea)
                .WithLabelConstant("LANG_DESIGNED_AREAS")
                .WithDescriptionConstant("LANG_TOOLTIP_ROOM_LEVEL_DESIGNED_GROSS")
                .WithGroupLabelConstant("LANG_GROSS")
                .WithAttributeType(AttributeDataType.Double)
                .NotNullable()
                .SetNumberOfDigits(9)
                .SetDecimalPrecision(0);

            // The self-reference through the parent column is what makes levels a tree. The
            // tree-helper queries below walk that tree.
            this.BelongsTo<RoomLevel>("parent").BindTo(x => x.Parent);
            // Rooms point to their level through the room.level column.
            this.HasMany<Room>(x => x.Rooms, "level");

            // full_room_level_no is a database function called with the row id. The full number is
            // built on the SQL side.
            this.SelectAttribute(FullNumberPropertyId, @alias => string.Format("full_room_level_no({0}.id)", @alias))
                .BindTo(x => x.FullNumber)
                .WithLabelConstant("LANG_FULL_NUMBER")
                .WithDescriptionConstant(
                    "LANG_FULL_NUMBER_OF_THE_ROOM_FUNCTION")
                .WithAttributeType(AttributeDataType.Text)
                .AsReturning();

            this.SelectAttribute("full_room_level_no_and_name", @alias => string.Format("full_room_level_no_and_name({0}.id)", @alias))
                .WithLabelConstant("LANG_FULL_NUMBER_AND_NAME")
                .WithDescriptionConstant(
                    "LANG_FULL_NUMBER_OF_THE_ROOM_FUNCTION_AND_CONCATINATED_NAMES")
                .WithAttributeType(AttributeDataType.Text)
                .AsReturning();

            // A root level has no parent, so it yields an empty string instead of calling
            // full_room_level_no with NULL.
            this.SelectAttribute("parent_full_room_level_no", @alias => string.Format("CASE WHEN {0}.parent IS NULL THEN '' ELSE full_room_level_no({0}.parent) END", @alias))
                .WithLabelConstant("LANG_PARENT_FULL_NUMBER")
                .WithDescriptionConstant(
                    "LANG_TOOLTIP_PARENT_FULL_NUMBER")
                .WithAttributeType(AttributeDataType.Text)
                .AsReturning();

            // When the id is NULL, as for an unsaved row or an unmatched outer join, the
            // expression returns 4 and room_level_depth is not called.
            this.SelectAttribute(RoomLevelDepthPropertyId,
                @alias => string.Format("CASE WHEN {0}.id IS NULL THEN 4 ELSE room_level_depth({0}.id) END", @alias))
                .BindTo(l => l.Depth)
                .WithLabelConstant("LANG_LEVEL_NUMBER")
                .WithGroupLabelConstant("LANG_GENERAL_MARKS")
                .WithAttributeType(AttributeDataType.Long)
                .AsReturning();

            // Depth is taken over every child_id that the tree helper lists under this level, and
            // a NULL depth counts as 0. A level with no descendants returns no rows, so max yields
            // SQL NULL rather than 0.
            this.SelectAttribute(MaxDescendantDepthPropertyId,
                @alias => string.Format("(SELECT max(coalesce(room_level_depth(rfs.id), 0)) FROM room_function_structure rfs LEFT JOIN room_function_structure_tree_helper tree ON (rfs.id = tree.child_id) WHERE tree.parent_id = {0}.id)",
                    @alias))
                .BindTo(l => l.MaxDescendantDepth)
                .WithAttributeType(AttributeDataType.Long)
                .AsReturning();

            // With SQL || concatenation, a NULL name makes the whole value NULL. Number 12 with
            // name Lab gives '12 Lab'. No BindTo is given, so the value is only available as a
            // query attribute.
            this.SelectAttribute(NumberAndNamePropertyId,
                    @alias => string.Format("{0}.no || ' ' || {0}.name", @alias))
                .WithLabelConstant("LANG_FUNCTION")
                .WithDescriptionConstant("LANG_NUMBER_AND_NAME_OF_THE_ROOM_FUNCTION_CONCATENATED")
                .WithAttributeType(AttributeDataType.Text);
        }

        /// <summary>
        /// Counts the tree-helper rows whose parent_id is this level, that is, its descendants as
        /// recorded in that table. The level itself is not counted.
        /// </summary>
        public DbContextSelectAttributeDefinition GetRoomLevelCountAttributeDefinition()
        {
            return
                this.NewSelectAttribute(ChildRoomLevelCount,
                        alias =>
                            string.Format("(SELECT count(*) FROM room_function_structure_tree_helper afs WHERE afs.parent_id = {0}.id)",
                                alias))
                    .WithLabelConstant("LANG_CHILD_ROOM_LEVEL_COUNT")
                    .WithAttributeType(AttributeDataType.Long)
                    .WithHelpText(Languages.Language.Empty)
                    .SetNumberOfDigits(7).Build();
        }

        /// <summary>
        /// Counts rooms attached directly to this level or to any descendant listed in the tree
        /// helper. The column is named room_count, the same as in the two methods below.
        /// </summary>
        public DbContextSelectAttributeDefinition GetRoomCountAttributeDefinition()
        {
            return new DbContextSelectAttributeDefinition(
                Languages.Language.Empty,
                DbItemMapperFactory.Instance.Get<RoomLevel>().RelationName,
                alias =>
                    string.Format(
                        "(SELECT count(*) FROM room where level in (SELECT child_id FROM room_function_structure_tree_helper WHERE parent_id={0}.id) OR level={0}.id)",
                        alias), "room_count", new AttributeType(AttributeDataType.Long));
        }

        /// <summary>
        /// The LEFT JOIN counts a room once for each room_equipment_type row it has, and once if it
        /// has none. A room with three equipment rows adds 3 to the count.
        /// </summary>
        public DbContextSelectAttributeDefinition GetRoomWithItemListCountAttributeDefinition()
        {
            return new DbContextSelectAttributeDefinition(
                Languages.Language.Empty,
                DbItemMapperFactory.Instance.Get<RoomLevel>().RelationName,
                alias =>
                    string.Format(
                        "(SELECT count(*) FROM room LEFT JOIN room_equipment_type ret ON ret.room_id = room.id WHERE level in (SELECT child_id FROM room_function_structure_tree_helper WHERE parent_id = {0}.id) OR level = {0}.id)",
                        alias), "room_count", new AttributeType(AttributeDataType.Long));
        }

        /// <summary>
        /// The parentheses make the rfp_type filter apply to both direct and descendant rooms.
        /// rfp_type is compared as text against '0'.
        /// </summary>
        public DbContextSelectAttributeDefinition GetRoomWithRoomDataCountAttributeDefinition()
        {
            return new DbContextSelectAttributeDefinition(
                Languages.Language.Empty,
                DbItemMapperFactory.Instance.Get<RoomLevel>().RelationName,
                alias =>
                    string.Format(
                        "(SELECT count(*) FROM room WHERE rfp_type > '0' AND (level in (SELECT child_id FROM room_function_structure_tree_helper WHERE parent_id = {0}.id) OR level = {0}.id))",
                        alias), "room_count", new AttributeType(AttributeDataType.Long));
        }
    }
}
