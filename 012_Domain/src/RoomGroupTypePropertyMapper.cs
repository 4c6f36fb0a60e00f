/*
 * Registers the queryable properties of a room group type: its mapped columns plus totals computed
 * in SQL over every room group of that type. Most totals come from CreateAreaAttribute, whose
 * derived table first aggregates rooms per zone, as the room group mapper does, and then sums
 * those rows per zone type. The designed gross total comes instead from
 * CreateSumDesignedAreaAttribute, which sums the zones' own designed_gross_area column. Both
 * derived tables are joined on zone_type.id, so they expect the outer query to expose the
 * zone_type table under that name. The public id constants name the computed properties for other
 * code.
 */
using System;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;
using Language = Languages.Language;

namespace Domain
{
	public class RoomGroupTypePropertyMapper : ItemPropertyMapper<RoomGroupType>
	{
        public static readonly string RoomCountPropertyId = "room_count";
        public static readonly string AverageGrossNetFactorPropertyId = "average_gross_net_factor";
        public static readonly string TotalComputedProgrammedGrossAreaPropertyId = "programmed_gross_area";
        public static readonly string TotalComputedFunctionalGrossAreaPropertyId = "functional_gross_area";
        public static readonly string TotalComputedProgrammedNetAreaPropertyId = "programmed_net_area";
        public static readonly string TotalComputedDesignedNetAreaPropertyId = "designed_net_area";
        public static readonly string SumDesignedGrossAreaPropertyId = "sum_designed_gross_area";

        public RoomGroupTypePropertyMapper( IItemPropertyMapperFactory mapperFactory ) : base( mapperFactory )
        {
            AddAllPropertiesFromDbMapper( Language.Get( "LANG_GENERAL_MARKS" ) );

            // Sums the per-zone room counts, so a room mapped into two zones of the type counts
            // twice; coalesce gives 0 for a type with no mappings.
            AddProperty(
                CreateAreaAttribute(
                    RoomCountPropertyId,
                    "coalesce(group_areas.sum_room_count, 0)",
                    Language.Get("LANG_ROOM_COUNT"),
                    AttributeDataType.Number,
                    Language.Get("LANG_TOOLTIP_ROOM_GROUP_TYPE_ROOM_COUNT"),
                    9,
                    0
                    ),
                Language.Get( "LANG_GENERAL_MARKS" ) );

            // Unlike the room group version, the numerator here already includes each zone's
            // planned factor. Two zones with room gross 100 and 50, planned factors 1.1 and 1.0
            // and net 130 in total give (110 + 50) / 130, rounded to 1.231. A zero or null net
            // total returns 0 instead of dividing.
            const string averageGrossNetFactorSelectPart = @"CASE WHEN COALESCE(group_areas.sum_programmed_net_area, 0) > 0 THEN round( (group_areas.sum_programmed_gross_area / group_areas.sum_programmed_net_area), 3 ) ELSE 0 END ";

            AddProperty(
                CreateAreaAttribute(
                    AverageGrossNetFactorPropertyId,
                    averageGrossNetFactorSelectPart,
                    Language.Get("LANG_AVERAGE_GROSS_NET_FACTOR_ON_ROOMS"),
                    AttributeDataType.ExactNumber,
                    Language.Get("LANG_TOOLTIP_ROOM_GROUP_TYPE_AVERAGE_GROSS_NET_FACTOR_ON_ROOMS"),
                    9,
                    3
                    ),
                Language.Get("LANG_TOTAL_CALCULATED_AREA_PROPERTIES") );

            // Each zone's room gross is multiplied by that zone's planned factor before summing; a
            // zone with a null factor, or whose zone row is missing, contributes nothing.
            AddProperty(
                CreateAreaAttribute(
                    TotalComputedProgrammedGrossAreaPropertyId,
                    "coalesce(group_areas.sum_programmed_gross_area, 0)",
                    Language.Get("LANG_TOTAL_CALCULATED_PROGRAMMED_GROSS_AREA"),
                    AttributeDataType.ExactNumber,
                    Language.Get("LANG_TOOLTIP_TOTAL_CALCULATED_PROGRAMMED_GROSS_AREA"),
                    9,
                    2 ),
                Language.Get( "LANG_TOTAL_CALCULATED_AREA_PROPERTIES" ) );

            AddProperty(
                CreateAreaAttribute(
                    TotalComputedProgrammedNetAreaPropertyId,
                    "coalesce(group_areas.sum_programmed_net_area, 0)",
                    Language.Get("LANG_NET_AREA_FROM_ROOMS"),
                    AttributeDataType.ExactNumber,
                    Language.Get("LANG_TOOLTIP_ROOM_GROUP_TYPE_PROGRAMMED_NET_AREA_FROM_ROOMS"),
                    9,
                    2 ),
                Language.Get( "LANG_TOTAL_CALCULATED_AREA_PROPERTIES" ) );

            // Functional gross sums the zones' room gross areas without applying any planned
            // factor.
            AddProperty(
                CreateAreaAttribute(
                    TotalComputedFunctionalGrossAreaPropertyId,
                    "coalesce(group_areas.sum_functional_gross_area, 0)",
                    Language.Get("LANG_FUNCTIONAL_GROSS_AREA_FROM_ROOMS"),
                    AttributeDataType.ExactNumber,
                    Language.Get("LANG_TOOLTIP_ROOM_GROUP_TYPE_FUNCTIONAL_GROSS_AREA_FROM_ROOMS"),
                    9,
                    2 ),
                Language.Get( "LANG_TOTAL_CALCULATED_AREA_PROPERTIES" ) );

            // Uses a separate derived table because this figure comes from the zones' stored
            // designed_gross_area, not from their rooms, so zones with no mapped rooms still
            // count.
            AddProperty(
                CreateSumDesignedAreaAttribute(
                    SumDesignedGrossAreaPropertyId,
                    "coalesce(designed_areas.sum_designed_gross_areas, 0)",
                    Language.Get("LANG_DESIGNED_GROSS_AREA"),
                    AttributeDataType.ExactNumber,
                    Language.Get("LANG_TOOLTIP_ROOM_GROUP_TYPE_SUM_DESIGNED_GROSS_AREA"),
                    9,
                    2 ),
                Language.Get( "LANG_TOTAL_CALCULATED_AREA_PROPERTIES" ) );

            // Sums the rooms' actual_sqm across all zones of the type.
            AddProperty(
                CreateAreaAttribute(
                    TotalComputedDesignedNetAreaPropertyId,
                    "coalesce(group_areas.sum_designed_net_area, 0)",
                    Language.Get("LANG_SUM_DESIGNED_NET_AREA_FROM_ROOMS"),
                    AttributeDataType.ExactNumber,
                    Language.Get("LANG_TOOLTIP_SUM_DESIGNED_NET_AREA_FROM_ROOMS"),
                    9,
                    2 ),
                Language.Get( "LANG_TOTAL_CALCULATED_AREA_PROPERTIES" ) );
		}

        /// <summary>
        /// The inner query groups by zone type, zone and planned factor and LEFT JOINs zone, so a
        /// mapping with no matching zone still counts its rooms but has a null planned factor. The
        /// outer query collapses those per-zone rows into one row per zone type, which is then
        /// joined to zone_type.id.
        /// </summary>
        private AttributeDefinition CreateAreaAttribute( string stringId, string selectPart, FormattableString labelFormat, AttributeDataType type, FormattableString toolTip, int numberOfDigits, int precision )
        {
            DbExternalSelectAttributeDefinition attributeDefinition = new DbExternalSelectAttributeDefinition( labelFormat, toolTip, selectPart, stringId, new AttributeType( type ) )
            {
                FromPart = @"(SELECT zone_type_id, sum(room_count) AS sum_room_count, sum(programmed_gross_area) AS sum_functional_gross_area, sum(programmed_gross_area * planned_gross_net_factor) AS sum_programmed_gross_area, sum(programmed_net_area) AS sum_programmed_net_area, sum(designed_net_area) AS sum_designed_net_area FROM (SELECT map.zone_type_id, map.zone_id, z.planned_gross_net_factor, count(room.id) AS room_count, coalesce(sum(rfs.gross_net_factor * room.programmed_sqm), 0) AS programmed_gross_area, coalesce(sum(room.programmed_sqm), 0) AS programmed_net_area, coalesce(sum(room.actual_sqm), 0) AS designed_net_area FROM zone_room_map map LEFT JOIN zone z ON (map.zone_type_id = z.zone_type_id AND map.zone_id = z.id) LEFT JOIN room room ON (map.room = room.id) LEFT JOIN room_function_structure rfs ON (room.level = rfs.id) GROUP BY 1, 2, 3) room_areas GROUP BY room_areas.zone_type_id) group_areas ON (group_areas.zone_type_id = zone_type.id) "
            };

            attributeDefinition.OverrideHelpText( toolTip );
            attributeDefinition.OverrideNumberOfDigits( numberOfDigits );
            attributeDefinition.OverridePrecision( precision );

            return attributeDefinition;
        }

        /// <summary>
        /// Sums designed_gross_area over every zone of each type; the result is exposed as
        /// sum_designed_gross_areas under the designed_areas alias that the caller's select
        /// expression reads.
        /// </summary>
        private AttributeDefinition CreateSumDesignedAreaAttribute( string stringId, string selectPart, FormattableString labelFormat, AttributeDataType type, FormattableString toolTip, int numberOfDigits, int precision )
        {
            DbExternalSelectAttributeDefinition attributeDefinition = new DbExternalSelectAttributeDefinition( labelFormat, toolTip, selectPart, stringId, new AttributeType( type ) )
            {
                FromPart = @"(SELECT z.zone_type_id, sum(designed_gross_area) AS sum_designed_gross_areas FROM zone z GROUP BY 1) designed_areas ON (designed_areas.zone_type_id = zone_type.id) "
            };

            attributeDefinition.OverrideHelpText( toolTip );
            attributeDefinition.OverrideNumberOfDigits( numberOfDigits );
            attributeDefinition.OverridePrecision( precision );

            return attributeDefinition;
        }
	}
}
