/*
 * Builds the catalogue of project attributes that the ORM can select: each one pairs a string id
 * with a SQL fragment built from the project table's alias, plus a label, tooltip, data type,
 * digit count and precision, and is added under a group heading. All the work happens in the
 * constructor, which adds the database-mapped columns first. It then adds fixed and per-level area
 * sums, room-group-type totals, room-measurement sums and function-program attributes, all drawn
 * from the settings. Fixed area sums read the joined project_area_sum row, while per-level,
 * top-level-net and measurement sums use correlated subqueries keyed on the project's id.
 */
using System;
using System.Linq;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Extensions;
using Languages;
using Domain.DynGui;

namespace Domain
{
    public class ProjectEntityPropertyMapper : ItemPropertyMapper<ProjectEntity>
    {
        /// <summary>
        /// Fixed attribute ids. The three prefix fields get a suffix, a level Position or a
        /// measurement field Id, so each generated attribute has its own id; for example Position 2
        /// gives "planned_gross_area_depth_2".
        /// </summary>
        public static readonly string NoRoomsPropertyId = "no_rooms";
        public static readonly string ComputedProgrammedGrossAreaPropertyId = "computed_programmed_gross_area";
        public static readonly string ComputedDesignedGrossAreaPropertyId = "computed_designed_gross_area";
        public static readonly string PlannedGrossAreaPerDepthPropertyIdPrefix = "planned_gross_area_depth_";
        public static readonly string SumRoomProgrammedGrossAreaPropertyId = "sum_room_programmed_gross_area";
        public static readonly string SumRoomProgrammedNetAreaPropertyId = "sum_room_programmed_net_area";
        public static readonly string AverageRoomGrossNetFactorPropertyId = "average_room_gross_net_factor";
        public static readonly string SumRoomDesignedNetAreaPropertyId = "sum_room_designed_net_area";
        public static readonly string AverageDesignedGrossNetFactorPropertyId = "average_designed_gross_net_factor";
        public static readonly string GrossComponentPropertyId = "gross_component";
        public static readonly string DiffDesignedNetProgrammedNetPropertyId = "diff_designed_net_programmed_net";
        public static readonly string DiffDesignedGrossProgrammedGrossPropertyId = "diff_designed_gross_programmed_gross";
        public static readonly string DesignedGrossAreaPerDepthPropertyIdPrefix = "designed_gross_area_depth_";
        public static readonly string RoomMeasurementPrefix = "room_measurement_";
        public static readonly string SumRoomLevelPlannedNetArea = "sum_room_level_planned_net_area";

        /// <summary>
        /// The calls run in a fixed order. The area helpers read
        /// settings.RoomFunctionStructureNames and GetMainRoomFunctionStructureName, which depend
        /// on the settings' project.
        /// </summary>
        public ProjectEntityPropertyMapper(IItemPropertyMapperFactory mapperFactory, IProjectEntityPropertyMapperSettings settings) : base(mapperFactory)
        {
            AddAllPropertiesFromDbMapper(Language.Get("LANG_GENERAL_MARKS"));

            AddAreaProperties(settings);
            AddRoomGroupTypeAreaProperties(settings);
            AddRoomMeasurementProperties(settings);
            // Attributes from the function-program window cache are added last, each under its own
            // AttributeGroupFormat instead of a fixed group heading.
            foreach (AttributeDefinition attribute in settings.FunctionProgramCache.BuildDynamicDataAttributes<ProjectEntity, FunctionProgramDataProject>(
                (flag, group) => flag.Name.ToFormattableOrEmpty(),
                "project_no"))
            {
                AddProperty(attribute, attribute.AttributeGroupFormat);
            }
        }

        private void AddAreaProperties(IProjectEntityPropertyMapperSettings settings)
        {
            // Materialised once so both per-depth loops below walk the same Position-ordered list;
            // List<T>.ForEach also needs a List.
            var functionalGroups = settings.RoomFunctionStructureNames.ToList();
            // Read once and reused in several tooltips and one label; when the project has no
            // Position 1 name, the settings fall back to the room-level text.
            string mainRoomLevelName = settings.GetMainRoomFunctionStructureName;

            // The room count becomes 0 rather than null when the summary column is null.
            AddProperty(
                CreateAreaSumAttribute(NoRoomsPropertyId,
                    @alias => $"coalesce({@alias}_sum.no_rooms, 0)",
                    Language.Get("LANG_ROOM_COUNT"), AttributeDataType.Counter, Language.Empty,
                    numberOfDigits: 9, precision: 0),
                Language.Get("LANG_GENERAL_MARKS")
            );

            // Programmed gross is the rooms' programmed gross sum times the project's gross/net
            // factor, rounded to a whole number. For example, 1234.4 × 1.25 = 1543.0 gives 1543.
            AddProperty(
                CreateAreaSumAttribute(ComputedProgrammedGrossAreaPropertyId,
                    @alias => $"round(coalesce({@alias}_sum.sum_room_programmed_gross_area, 0) * {@alias}.project_gross_net_factor, 0)",
                    Language.Get("LANG_PROJECT_COMPUTED_PROGRAMMED_GROSS_AREA"), AttributeDataType.Decimal,
                    Language.Get("LANG_TOOLTIP_PROJECT_COMPUTED_PROGRAMMED_GROSS_AREA", mainRoomLevelName),
                    numberOfDigits: 9, precision: 0),
                Language.Get("LANG_PROJECT_AREAS")
            );

            AddProperty(
                CreateAreaSumAttribute(ComputedDesignedGrossAreaPropertyId,
                    @alias => $"round(coalesce({@alias}_sum.sum_designed_gross_area, 0) * {@alias}.project_gross_net_factor, 0)",
                    Language.Get("LANG_PROJECT_COMPUTED_DESIGNED_GROSS_AREA"), AttributeDataType.Decimal,
                    Language.Get("LANG_TOOLTIP_PROJECT_COMPUTED_DESIGNED_GROSS_AREA", mainRoomLevelName),
                    numberOfDigits: 9, precision: 0),
                Language.Get("LANG_PROJECT_AREAS")
            );

            // Adds one attribute per structure level. The subquery sums gross_area over the
            // project's room_function_structure rows whose room_level_depth equals that level's
            // Position, so three levels give ids ending _1, _2 and _3.
            functionalGroups.ForEach(name =>
                AddProperty(
                    CreateAreaSumPerDepthAttribute($"{PlannedGrossAreaPerDepthPropertyIdPrefix}{name.Position}",
                        @alias =>
                            "(SELECT COALESCE(sum(rfs.gross_area), 0) FROM room_function_structure rfs " +
                            $"WHERE rfs.project_id = {@alias}.id AND room_level_depth(rfs.id) = {name.Position})",
                        $"{Language.Get("LANG_SUM")} {name.Name} {Language.Get("LANG_FUNCTIONAL_GROSS_SHORT")}",
                        Language.Get("LANG_TOOLTIP_PROJECT_SUM_FUNCTIONAL_GROSS", name.Name)),
                Language.Get("LANG_PLANNED_AREAS_ON_FUNCTIONS"))
            );

            AddProperty(
                CreateAreaSumAttribute(SumRoomProgrammedGrossAreaPropertyId,
                    @alias => $"coalesce({@alias}_sum.sum_room_programmed_gross_area, 0)",
                    Language.Get("LANG_GROSS_AREA_FROM_ROOMS"), AttributeDataType.Decimal,
                    Language.Get("LANG_TOOLTIP_GROSS_AREA_FROM_ROOMS"),
                    numberOfDigits: 9, precision: 0),
                Language.Get("LANG_PROGRAMMED_AREAS")
            );
            AddProperty(
                CreateAreaSumAttribute(SumRoomProgrammedNetAreaPropertyId,
                    @alias => $"coalesce({@alias}_sum.sum_programmed, 0)",
                    Language.Get("LANG_NET_ROOM_AREA"), AttributeDataType.Decimal,
                    Language.Get("LANG_TOOLTIP_NET_ROOM_AREA"),
                    numberOfDigits: 9, precision: 0),
                Language.Get("LANG_PROGRAMMED_AREAS")
            );
            // The factor is programmed gross divided by programmed net, rounded to 3 decimals; 550
            // / 500 gives 1.100. A null or zero net sum gives 1 instead, so the division never
            // sees zero.
            AddProperty(
                CreateAreaSumAttribute(AverageRoomGrossNetFactorPropertyId,
                    @alias => $"CASE WHEN coalesce({@alias}_sum.sum_programmed, 0) = 0 THEN " +
                              $"1 ELSE round(coalesce({@alias}_sum.sum_room_programmed_gross_area, 0) / {@alias}_sum.sum_programmed, 3) END",
                    Language.Get("LANG_AVERAGE_GROSS_NET_FACTOR_ON_ROOMS"), AttributeDataType.Decimal,
                    Language.Get("LANG_TOOLTIP_AVERAGE_GROSS_NET_FACTOR_ON_ROOMS"),
                    numberOfDigits: 8, precision: 3),
                Language.Get("LANG_PROGRAMMED_AREAS")
            );

            // The sum_aqtual column serves as the designed net sum here and in the next three
            // attributes.
            AddProperty(
                CreateAreaSumAttribute(SumRoomDesignedNetAreaPropertyId,
                    @alias => $"coalesce({@alias}_sum.sum_aqtual, 0)",
                    Language.Get("LANG_SUM_DESIGNED_NET"), AttributeDataType.Decimal,
                    Language.Get("LANG_TOOLTIP_SUM_DESIGNED_NET", mainRoomLevelName),
                    numberOfDigits: 9, precision: 0),
                Language.Get("LANG_DESIGNED_AREAS")
            );
            AddProperty(
                CreateAreaSumAttribute(AverageDesignedGrossNetFactorPropertyId,
                    @alias => $"CASE WHEN coalesce({@alias}_sum.sum_aqtual, 0) = 0 THEN " +
                              $"1 ELSE round(coalesce({@alias}_sum.sum_designed_gross_area, 0) / {@alias}_sum.sum_aqtual, 3) END",
                    $"{mainRoomLevelName} {Language.Get("LANG_DESIGNED_GROSS_NET_FACTOR")}", AttributeDataType.Decimal,
                    Language.Get("LANG_TOOLTIP_AVERAGE_DESIGNED_GROSS_NET_FACTOR", mainRoomLevelName),
                    numberOfDigits: 8, precision: 3),
                Language.Get("LANG_DESIGNED_AREAS")
            );

            // The gross component is designed gross minus designed net, with each side coalesced
            // to 0 first.
            AddProperty(
                CreateAreaSumAttribute(GrossComponentPropertyId,
                    @alias => $"coalesce({@alias}_sum.sum_designed_gross_area, 0) - coalesce({@alias}_sum.sum_aqtual, 0)",
                    Language.Get("LANG_GROSS_COMPONENT"), AttributeDataType.Decimal,
                    Language.Get("LANG_TOOLTIP_GROSS_COMPONENT", mainRoomLevelName),
                    numberOfDigits: 9, precision: 0),
                Language.Get("LANG_DESIGNED_AREAS")
            );
            // Neither column is coalesced, so if either is null the difference is null instead of
            // a number.
            AddProperty(
                CreateAreaSumAttribute(DiffDesignedNetProgrammedNetPropertyId,
                    @alias => $"{@alias}_sum.sum_aqtual - {@alias}_sum.sum_programmed",
                    Language.Get("LANG_DIFF_DESIGNED_NET_PROGRAMMED_NET"), AttributeDataType.Integer,
                    Language.Get("LANG_TOOLTIP_PROJECT_DIFF_DESIGNED_NET_PROGRAMMED_NET"),
                    numberOfDigits: 9, precision: 0),
                Language.Get("LANG_DESIGNED_AREAS")
            );
            // Only the programmed side is coalesced, so a null designed gross still makes the
            // result null.
            AddProperty(
                CreateAreaSumAttribute(DiffDesignedGrossProgrammedGrossPropertyId,
                    @alias => $"{@alias}_sum.sum_designed_gross_area - COALESCE({@alias}_sum.sum_room_programmed_gross_area, 0)",
                    Language.Get("LANG_DIFF_DESIGNED_GROSS_PROGRAMMED_GROSS"), AttributeDataType.Integer,
                    Language.Get("LANG_TOOLTIP_PROJECT_DIFF_DESIGNED_GROSS_PROGRAMMED_GROSS",
                        Language.Get("LANG_ROOM_LEVEL")),
                    numberOfDigits: 9, precision: 0),
                Language.Get("LANG_DESIGNED_AREAS")
            );
            // Same per-depth pattern as the planned sums above, but it sums designed_gross_area
            // and is grouped under the designed areas heading.
            functionalGroups.ForEach(name =>
                AddProperty(
                    CreateAreaSumPerDepthAttribute($"{DesignedGrossAreaPerDepthPropertyIdPrefix}{name.Position}",
                        @alias =>
                            "(SELECT COALESCE(sum(rfs.designed_gross_area), 0) FROM room_function_structure rfs " +
                            $"WHERE rfs.project_id = {@alias}.id AND room_level_depth(rfs.id) = {name.Position})",
                        $"{Language.Get("LANG_SUM")} {name.Name} {Language.Get("LANG_DESIGNED_GROSS_SHORT")}",
                        Language.Get("LANG_TOOLTIP_PROJECT_SUM_DESIGNED_GROSS", name.Name)),
                Language.Get("LANG_DESIGNED_AREAS"))
            );

            // This is not joined to project_area_sum. It sums net_area over top-level rows only
            // (parent IS NULL), has no coalesce, so a project without such rows gets null, and it
            // keeps 2 decimals.
            AddProperty(
                NewSelectAttribute(SumRoomLevelPlannedNetArea,
                    @alias => $"(SELECT sum(net_area) FROM room_function_structure WHERE project_id = {@alias}.id AND parent IS NULL)",
                    "project")
                    .WithLabel($"{Language.Get("LANG_SUM")} {settings.GetMainRoomFunctionStructureName} {Language.Get("LANG_NET")}")
                    .WithAttributeType(AttributeDataType.Decimal)
                    .WithHelpText(Language.Empty)
                    .SetNumberOfDigits(9)
                    .SetDecimalPrecision(2)
                    .Build(),
                    Language.Get("LANG_PLANNED_AREAS_ON_FUNCTIONS")
            );
        }

        private void AddRoomGroupTypeAreaProperties(IProjectEntityPropertyMapperSettings settings)
        {
            // Each room group type with areas enabled gets two static attributes. Their ids join
            // the type's Id to the RoomGroupTypePropertyMapper ids, which keeps them distinct per
            // type. They carry no SQL fragment here, and their help text is given as a constant
            // key.
            settings.RoomGroupTypesWithAreasEnabled.ForEach(roomGroupType =>
            {
                AddProperty(
                    new StaticAttributeDefinition(
                            $"{roomGroupType.Id}_{RoomGroupTypePropertyMapper.TotalComputedProgrammedGrossAreaPropertyId}",
                            Language.Get("LANG_TOTAL_CALCULATED_PROGRAMMED_GROSS_AREA"),
                            new AttributeType(AttributeDataType.Decimal))
                        .OverrideHelpTextConstant("LANG_TOOLTIP_PROJECT_TOTAL_CALCULATED_PROGRAMMED_GROSS_AREA")
                        .OverrideNumberOfDigits(9)
                        .OverridePrecision(2),
                    $"{Language.Get("LANG_SUM")} {roomGroupType.Name} {Language.Get("LANG_PROJECT_AREAS_FROM")} {roomGroupType.Name}");
                AddProperty(
                    new StaticAttributeDefinition(
                            $"{roomGroupType.Id}_{RoomGroupTypePropertyMapper.SumDesignedGrossAreaPropertyId}",
                            Language.Get("LANG_DESIGNED_GROSS_AREA"),
                            new AttributeType(AttributeDataType.Decimal))
                        .OverrideHelpTextConstant("LANG_TOOLTIP_PROJECT_SUM_DESIGNED_GROSS_AREA")
                        .OverrideNumberOfDigits(9)
                        .OverridePrecision(2),
                    $"{Language.Get("LANG_SUM")} {roomGroupType.Name} {Language.Get("LANG_PROJECT_AREAS_FROM")} {roomGroupType.Name}");
            });
        }

        private void AddRoomMeasurementProperties(IProjectEntityPropertyMapperSettings settings)
        {
            // ToList is needed for ForEach. The subquery sums room_measurement values of this
            // field's type over undeleted rooms whose level row belongs to the project. Because
            // the WHERE tests rfs.project_id, rooms with no matching level row drop out despite
            // the LEFT JOIN. A project with none gets 0.
            settings.RoomMeasurementFields.ToList().ForEach(field =>
            {
                AddProperty(
                    CreateRoomMeasurementSumAttribute($"{RoomMeasurementPrefix}{field.Id}",
                        @alias =>
                            $"(SELECT coalesce(sum(rm.value), 0) FROM room_measurement rm WHERE rm.type = {field.Id} " +
                            "AND rm.room_id IN " +
                            "(SELECT r.id FROM room r LEFT JOIN room_function_structure rfs ON (r.level = rfs.id) WHERE rfs.project_id = " + @alias + ".id AND r.deleted = false))",
                        $"{Language.Get("LANG_SUM")} {field.Name}",
                        Language.Get("LANG_TOOLTIP_SUM_ROOM_MEASUREMENT", field.Name)),
                    Language.Get("LANG_SQMS_AND_MEASURES")
                );
            });
        }

        /// <summary>
        /// Builds an external select that joins project_area_sum as alias + "_sum" on project_id.
        /// With alias "p" the join reads "project_area_sum p_sum ON (p_sum.project_id = p.id)",
        /// which is why every area queryPart refers to "{alias}_sum". The tooltip is set as both
        /// description and help text.
        /// </summary>
        private AttributeDefinition CreateAreaSumAttribute(string stringId, Func<string, string> queryPart, FormattableString labelFormat,
            AttributeDataType type, FormattableString toolTip, int numberOfDigits, int precision)
        {
            return NewExternalSelectAttribute(stringId,
                    @alias => queryPart(@alias),
                    "project",
                    @alias => $"project_area_sum {@alias}_sum ON ({@alias}_sum.project_id = {@alias}.id)")
                .WithLabel(labelFormat)
                .WithAttributeType(type)
                .WithDescription(toolTip)
                .WithHelpText(toolTip)
                .SetNumberOfDigits(numberOfDigits)
                .SetDecimalPrecision(precision)
                .Build();
        }

        /// <summary>
        /// Per-depth sums are typed Integer, 9 digits and 0 decimals. No description is set, only
        /// help text.
        /// </summary>
        private AttributeDefinition CreateAreaSumPerDepthAttribute(string stringId, Func<string, string> queryPart, FormattableString labelFormat, FormattableString toolTip)
        {
            return NewSelectAttribute(stringId, @alias => queryPart(@alias), "project")
                .WithLabel(labelFormat)
                .WithAttributeType(AttributeDataType.Integer)
                .WithHelpText(toolTip)
                .SetNumberOfDigits(9)
                .SetDecimalPrecision(0)
                .Build();
        }

        /// <summary>
        /// Measurement sums are Decimal with 2 decimals, unlike the integer per-depth sums.
        /// </summary>
        private AttributeDefinition CreateRoomMeasurementSumAttribute(string stringId, Func<string, string> queryPart, FormattableString labelFormat, FormattableString toolTip)
        {
            return NewSelectAttribute(stringId, @alias => queryPart(@alias), "project")
                .WithLabel(labelFormat)
                .WithAttributeType(AttributeDataType.Decimal)
                .WithHelpText(toolTip)
                .SetNumberOfDigits(9)
                .SetDecimalPrecision(2)
                .Build();
        }
    }
}
