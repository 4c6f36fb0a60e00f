/*
 * Assembles the property list that RoomLevel items expose, starting from every property of the
 * database mapper and then adding attributes whose values are SQL expressions computed per level.
 * Three private builders each take a function from the query's table alias to a SQL fragment, so
 * an expression can be placed under whatever alias the query uses. Per-depth gross sums and
 * per-measurement-field sums are generated from the configured level names and measurement fields.
 * Area totals and factors read from a level_sqm_sum row joined under "<alias>_sum". Function
 * program and functional location attributes built by other helpers are added last.
 */
using System;
using System.Linq;
namespace Domain
{

    using Domain.DynGui;

    using Infrastructure;
    using Infrastructure.Extensions;
    using Infrastructure.ORM;
    using Infrastructure.ORM.Attribute;
    using Infrastructure.ORM.Property.Mapper;

    using Languages;

    public class RoomLevelPropertyMapper : ItemPropertyMapper<RoomLevel>
    {
        public static readonly string NoRoomsPropertyId = "no_rooms";

        public static readonly string DesignedGrossNetFactorPropertyId = "designed_gross_net_factor";

        public static readonly string DiffDesignedNetProgrammedNetPropertyId = "diff_designed_net_programmed_net";

        public static readonly string DiffDesignedGrossProgrammedGrossPropertyId = "diff_designed_gross_programmed_gross";

        /// <summary>
        /// A level name's Position is appended to this prefix, so Position 2 gives
        /// planned_gross_area_depth_2; the designed prefix below works the same way.
        /// </summary>
        public static readonly string PlannedGrossAreaPerDepthPropertyIdPrefix = "planned_gross_area_depth_";

        public static readonly string DesignedGrossAreaPerDepthPropertyIdPrefix = "designed_gross_area_depth_";

        public static readonly string SumRoomProgrammedNetAreaPropertyId = "programmed_net_area";

        public static readonly string SumRoomDesignedNetAreaPropertyId = "designed_net_area";
        
        public static readonly string SumRoomProgrammedGrossAreaPropertyId = "room_programmed_gross_area";

        public static readonly string AverageRoomGrossNetFactorPropertyId = "average_room_gross_net_factor";

        public static readonly string SumDesignedGrossAreaPropertyId = "sum_designed_gross_area";

        /// <summary>
        /// The measurement field Id is appended to this prefix, so Id 5 gives room_measurement_5.
        /// </summary>
        public static readonly string RoomMeasurementPrefix = "room_measurement_";

        public RoomLevelPropertyMapper(Infrastructure.ORM.Property.Mapper.IItemPropertyMapperFactory mapperFactory, IRoomLevelPropertyMapperSettings settings)
            : base(mapperFactory)
        {
            // Registers the mapper's stored columns first, grouped under the general marks label,
            // before any computed attribute is added.
            this.AddAllPropertiesFromDbMapper(Language.Get("LANG_GENERAL_MARKS"));
            

            // Materialized once because it is walked twice below: once for the planned per-depth
            // sums and once for the designed per-depth sums.
            var roomFunctionNames = settings.RoomLevelNames.ToList();

            roomFunctionNames.ForEach(
                name =>
                    {
                        // For each depth, sums gross_area over the room_function_structure rows
                        // that the tree helper lists as descendants of this level and whose
                        // room_level_depth equals that Position. COALESCE turns an empty set into
                        // 0 rather than NULL.
                        this.AddProperty(
                            this.CreateAreaSumPerDepthAttribute(
                                $"{PlannedGrossAreaPerDepthPropertyIdPrefix}{name.Position}",
                                alias => 
                                    $"(SELECT COALESCE(sum(rfs.gross_area), 0) FROM room_function_structure rfs LEFT JOIN room_function_structure_tree_helper tree " +
                                    $"ON (rfs.id = tree.child_id) " +
                                    $"WHERE tree.parent_id = {alias}.id AND room_level_depth(rfs.id) = {name.Position})",
                                    $"{Language.Get("LANG_SUM")} {name.Name} {Language.Get("LANG_GROSS")}",
                                    Language.Get("LANG_TOOLTIP_PLANNED_GROSS_AREA_PER_DEPTH")),
                            Language.Get("LANG_PLANNED_AREAS_ON_FUNCTIONS"));
                    });

            roomFunctionNames.ForEach(
                name =>
                    {
                        // Same shape as the planned sums, but it adds up designed_gross_area and
                        // is grouped with the designed areas.
                        this.AddProperty(
                            this.CreateAreaSumPerDepthAttribute(
                                $"{DesignedGrossAreaPerDepthPropertyIdPrefix}{name.Position}",
                                alias => 
                                    $"(SELECT COALESCE(sum(rfs.designed_gross_area), 0) FROM room_function_structure rfs LEFT JOIN room_function_structure_tree_helper tree " +
                                    $"ON (rfs.id = tree.child_id) " +
                                    $"WHERE tree.parent_id = {alias}.id AND room_level_depth(rfs.id) = {name.Position})",
                                    $"{Language.Get("LANG_SUM")} {name.Name} {Language.Get("LANG_DESIGNED_GROSS_SHORT")}",
                                    Language.Get("LANG_TOOLTIP_DESIGNED_GROSS_AREA_PER_DEPTH", name.Name, Language.Get("LANG_ROOM_LEVEL"))),
                            Language.Get("LANG_DESIGNED_AREAS"));
                    });

            // Read straight from the joined level_sqm_sum row as an integer, with empty tooltip
            // text.
            this.AddProperty(
                this.CreateAreaSumAttribute(
                    NoRoomsPropertyId,
                    alias => $"{alias}_sum.no_rooms",
                    Language.Get("LANG_ROOM_COUNT"),
                    AttributeDataType.Integer,
                    Language.Empty,
                    9,
                    0),
                Language.Get("LANG_GENERAL_MARKS"));

            this.AddProperty(
                this.CreateAreaSumAttribute(
                    SumRoomProgrammedNetAreaPropertyId,
                    alias => $"{alias}_sum.sum_programmed",
                    Language.Get("LANG_NET_ROOM_AREA"),
                    AttributeDataType.Double,
                    Language.Get("LANG_TOOLTIP_NET_ROOM_AREA"),
                    9,
                    0),
                Language.Get("LANG_PROGRAMMED_AREAS"));

            this.AddProperty(
                this.CreateAreaSumAttribute(
                    SumRoomDesignedNetAreaPropertyId,
                    alias => $"{alias}_sum.sum_aqtual",
                    Language.Get("LANG_NET_ROOM_AREA"),
                    AttributeDataType.Double,
                    Language.Get("LANG_TOOLTIP_ROOM_LEVEL_DESIGNED_NET"),
                    9,
                    0),
                Language.Get("LANG_DESIGNED_AREAS"));

            this.AddProperty(
                this.CreateAreaSumAttribute(
                    SumRoomProgrammedGrossAreaPropertyId,
                    alias => $"{alias}_sum.sum_room_programmed_gross_area",
                    Language.Get("LANG_GROSS_AREA_FROM_ROOMS"),
                    AttributeDataType.Double,
                    Language.Get("LANG_TOOLTIP_GROSS_AREA_FROM_ROOMS"),
                    9,
                    0),
                Language.Get("LANG_PROGRAMMED_AREAS"));
           
            // Guarded division: with sum_room_programmed_gross_area 250 and sum_programmed 200 it
            // yields round(1.25, 3) = 1.25. A NULL or zero sum_programmed yields 0 instead of
            // dividing by zero. Eight digits with three decimals fit this ratio.
            this.AddProperty(
                this.CreateAreaSumAttribute(
                    AverageRoomGrossNetFactorPropertyId,
                    alias => $"CASE WHEN COALESCE({alias}_sum.sum_programmed, 0) > 0 THEN round({ alias}_sum.sum_room_programmed_gross_area / COALESCE({alias}_sum.sum_programmed, 0), 3) ELSE 0 END",
                    Language.Get("LANG_AVERAGE_GROSS_NET_FACTOR_ON_ROOMS"),
                    AttributeDataType.Double,
                    Language.Get("LANG_TOOLTIP_AVERAGE_ROOM_GROSS_NET_FACTOR"),
                    8,
                    3),
                Language.Get("LANG_PROGRAMMED_AREAS"));

            // Divides designed gross by designed net (sum_aqtual) and rounds to three decimals.
            // The result is 0 whenever sum_aqtual is NULL or not positive.
            this.AddProperty(
                this.CreateAreaSumAttribute(
                    DesignedGrossNetFactorPropertyId,
                    alias => $"CASE WHEN COALESCE({alias}_sum.sum_aqtual, 0) > 0 THEN round({alias}_sum.designed_gross_area / {alias}_sum.sum_aqtual, 3) ELSE 0 END",
                    Language.Get("LANG_GROSS_NET_FACTOR"),
                    AttributeDataType.Decimal, 
                    Language.Get("LANG_TOOLTIP_ROOM_LEVEL_DESIGNED_GROSS_NET_FACTOR"),
                    8,
                    3),
                Language.Get("LANG_DESIGNED_AREAS"));

            // Designed net minus programmed net, so a positive value means more net area was
            // designed than programmed.
            this.AddProperty(
                this.CreateAreaSumAttribute(
                    DiffDesignedNetProgrammedNetPropertyId,
                    alias => $"{alias}_sum.sum_aqtual - {alias}_sum.sum_programmed",
                    Language.Get("LANG_DIFF_DESIGNED_NET_PROGRAMMED_NET"),
                    AttributeDataType.Double,
                    Language.Get("LANG_TOOLTIP_DIFF_DESIGNED_NET_PROGRAMMED_NET"),
                    9,
                    0),
                Language.Get("LANG_DESIGNED_AREAS"));

            // A missing programmed gross total counts as 0, so the difference falls back to the
            // designed gross area itself.
            this.AddProperty(
                this.CreateAreaSumAttribute(
                    DiffDesignedGrossProgrammedGrossPropertyId,
                    alias => $"{alias}_sum.designed_gross_area - COALESCE({alias}_sum.sum_room_programmed_gross_area, 0)",
                    Language.Get("LANG_DIFF_DESIGNED_GROSS_PROGRAMMED_GROSS"),
                    AttributeDataType.Double,
                    Language.Get("LANG_TOOLTIP_DIFF_DESIGNED_GROSS_PROGRAMMED_GROSS"),
                    9,
                    0),
                Language.Get("LANG_DESIGNED_AREAS"));

            // Computed by the compute_designed_gross_area database function from the level id
            // alone. It goes through the join-adding helper like the other totals, but its
            // expression does not read the joined row.
            this.AddProperty(
                this.CreateAreaSumAttribute(
                    SumDesignedGrossAreaPropertyId,
                    alias =>
                    $"compute_designed_gross_area({alias}.id)",
                    Language.Get("LANG_SUM_GROSS_AREA"),
                    AttributeDataType.Double,
                    Language.Get("LANG_SUM_GROSS_AREA_TOOLTIP"),
                    9,
                    0),
                Language.Get("LANG_DESIGNED_AREAS"));

            var fields = settings.RoomMeasurementFields
                .ToList();

            fields.ForEach(field =>
            {
                // Sums the room_measurement values of this field's type over rooms not marked
                // deleted whose level is this level or any descendant listed in the tree helper.
                // The result is 0 when no value exists.
                this.AddProperty(
                    this.CreateRoomMeasurementSumAttribute(
                        $"{RoomMeasurementPrefix}{field.Id}",
                        alias =>
                            $"(SELECT coalesce(sum(value), 0) FROM room_measurement rm WHERE rm.type = {field.Id} AND rm.room_id IN " +
                            $"(SELECT id FROM room r WHERE r.deleted = false AND (r.level = {alias}.id OR r.level IN " +
                            $"(SELECT tree.child_id FROM room_function_structure_tree_helper tree WHERE tree.parent_id = {alias}.id))))",
                        $"{Language.Get("LANG_SUM")} {field.Name}",
                        Language.Get("LANG_TOOLTIP_SUM_ROOM_MEASUREMENT", field.Name)),
                    Language.Get("LANG_SQMS_AND_MEASURES"));
            });

            // The cast requires the base class's DbMapper to be a RoomLevelMapper; any other
            // mapper type throws InvalidCastException here.
            this.AddProperty(((RoomLevelMapper)this.DbMapper).GetRoomLevelCountAttributeDefinition(), Language.Get("LANG_GENERAL_MARKS"));

            // The first lambda forms "<function program> - <flag name>" text. The id lambda joins
            // flag, group, group element and field numbers without separators, so 1, 2, 3, 4 gives
            // dyn_fp_1234. Each attribute is grouped by its own AttributeGroupFormat.
            foreach (var attribute in settings.RoomLevelWindowCache.BuildDynamicDataAttributes<RoomLevel, FunctionProgramDataRoomLevel>((flag, group) => $"{Language.Get("LANG_FUNCTION_PROGRAM")} - {flag.Name}", "level_id", cache => $"dyn_fp_{cache.FlagNo}{cache.GroupNo}{cache.GroupElementNo}{cache.FieldNo}", null))
            {
                this.AddProperty(attribute, attribute.AttributeGroupFormat);
            }

            // Functional location attributes are built from the level names sorted by ascending
            // Position, which enumerates RoomLevelNames a second time.
            new FunctionalLocationAttributeBuilder().CreateAttributes(settings.RoomLevelNames.OrderBy(x => x.Position).ToList()).ForEach(
                attributeDefinition => 
                    { 
                        this.AddProperty(attributeDefinition, Language.Get("LANG_FUNCTIONAL_LOCATION")); 
                    });
        }
        
        /// <summary>
        /// Builds an external select attribute whose query also joins level_sqm_sum under
        /// "&lt;alias&gt;_sum", matched on both id and project_id. For alias rl the join reads
        /// "level_sqm_sum rl_sum ON (rl_sum.id = rl.id AND rl_sum.project_id = rl.project_id)",
        /// which is what the {alias}_sum columns in the callers refer to.
        /// </summary>
        private AttributeDefinition CreateAreaSumAttribute(
                    string stringId,
                    Func<string, string> queryPart,
                    FormattableString labelFormat,
                    AttributeDataType type,
                    FormattableString toolTip,
                    int numberOfDigits,
                    int precision)
                    {
                        return this.NewExternalSelectAttribute(
                                stringId,
                                alias => queryPart.Invoke(alias),
                                "room_function_structure")
                                .WithFromPartFunc(alias => "level_sqm_sum " + alias + "_sum ON (" +
                                                           alias + "_sum.id = " + alias + ".id AND " +
                                                           alias + "_sum.project_id = " + alias + ".project_id)")
                                .WithAttributeType(type)
                                .WithLabel(labelFormat)
                                .WithHelpText(toolTip)
                                .SetNumberOfDigits(numberOfDigits)
                                .SetDecimalPrecision(precision)
                                .Build();
                    }

        /// <summary>
        /// The SQL here is a self-contained subquery, so no join is added; the type is fixed to
        /// Double with nine digits and no decimals.
        /// </summary>
        private AttributeDefinition CreateAreaSumPerDepthAttribute(
            string stringId,
            Func<string, string> queryPart,
            FormattableString labelFormat,
            FormattableString toolTip)
            {
                return this.NewSelectAttribute(
                        stringId,
                        alias => queryPart.Invoke(alias),
                        "room_function_structure")
                        .WithAttributeType(AttributeDataType.Double)
                        .WithLabel(labelFormat)
                        .WithHelpText(toolTip)
                        .SetNumberOfDigits(9)
                        .SetDecimalPrecision(0)
                        .Build();
            }

        /// <summary>
        /// Measurement sums use Decimal with two decimal places, unlike the whole-number area sums.
        /// </summary>
        private AttributeDefinition CreateRoomMeasurementSumAttribute(
                    string stringId,
                    Func<string, string> queryPart,
                    FormattableString labelFormat,
                    FormattableString toolTip)
                    {
                        return this.NewSelectAttribute(
                                stringId,
                                alias => queryPart.Invoke(alias),
                                "room_function_structure")
                                .WithAttributeType(AttributeDataType.Decimal)
                                .WithLabel(labelFormat)
                                .WithHelpText(toolTip)
                                .SetNumberOfDigits(9)
                                .SetDecimalPrecision(2)
                                .Build();
                    }
    }
}
