/*
 * Registers the queryable properties of a room group: every column from its database mapper, its
 * creator and group type, and six figures computed in SQL from the rooms mapped to the group. Each
 * computed property is built by CreateAreaAttributes, which pairs a select expression with a
 * shared derived table, room_areas, holding per-zone room totals. That table is joined to the
 * outer query's zone alias on zone type and zone id, so every select expression reads room_areas
 * columns or zone columns. The second argument to AddProperty is the localized section the
 * property is listed under. The public id constants let other code address these computed
 * properties by string.
 */
using System;
using System.Linq;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;
using Language = Languages.Language;

namespace Domain
{
	public class RoomGroupPropertyMapper : ItemPropertyMapper<RoomGroup>
	{
        public static readonly string RoomCountPropertyId = "room_count";
        public static readonly string AverageGrossNetFactorPropertyId = "average_gross_net_factor";
        public static readonly string ComputedProgrammedGrossAreaPropertyId = "programmed_gross_area";
        public static readonly string ComputedFunctionalGrossAreaPropertyId = "functional_gross_area";
        public static readonly string ComputedProgrammedNetAreaPropertyId = "programmed_net_area";
        public static readonly string ComputedDesignedNetAreaPropertyId = "designed_net_area";

        public RoomGroupPropertyMapper( IItemPropertyMapperFactory mapperFactory )
            : base( mapperFactory )
        {
            AddAllPropertiesFromDbMapper( Language.Get( "LANG_GENERAL_MARKS" ) );
            AddRelatedMapper( x => x.CreatedBy, Language.Get( "LANG_CREATED_BY" ) ).WithVisibility( PropertyMapperInfoVisibility.All );
            AddRelatedMapper( x => x.GroupType, Language.Get( "LANG_ZONE_TYPE" ) ).WithVisibility( PropertyMapperInfoVisibility.All );

            // The coalesce turns a missing room_areas row into 0 rather than null; 9 digits and
            // precision 0 make the count display as a whole number.
            AddProperty(
                CreateAreaAttributes(
                    RoomCountPropertyId,
                    "coalesce(room_areas.room_count, 0)",
                    Language.Get( "LANG_ROOM_COUNT" ),
                    AttributeDataType.Number,
                    Language.Get( "LANG_TOOLTIP_ROOM_GROUP_ROOM_COUNT" ),
                    9,
                    0
                    ),
                Language.Get( "LANG_GENERAL_MARKS" ) );

            // Divides the group's factor-weighted gross area by its net area, rounded to 3 places:
            // gross 150 over net 120 gives 1.25. The CASE returns 0 when net area is 0 or null, so
            // a group whose rooms have no programmed area never divides by zero.
            const string averageGrossNetFactorSelectPart = @"CASE WHEN COALESCE(room_areas.programmed_net_area, 0) > 0 THEN round( room_areas.programmed_gross_area / room_areas.programmed_net_area, 3 ) ELSE 0 END ";

            AddProperty(
                CreateAreaAttributes(
                    AverageGrossNetFactorPropertyId,
                    averageGrossNetFactorSelectPart,
                    Language.Get( "LANG_AVERAGE_GROSS_NET_FACTOR_ON_ROOMS" ),
                    AttributeDataType.ExactNumber,
                    Language.Get( "LANG_TOOLTIP_ROOM_GROUP_AVERAGE_GROSS_NET_FACTOR_ON_ROOMS" ),
                    9,
                    3
                    ),
                Language.Get( "LANG_TOTAL_CALCULATED_AREA_PROPERTIES" ) );

            // Scales the rooms' gross area by the zone's own planned_gross_net_factor: a room
            // gross of 125 with a planned factor of 1.2 gives 150. There is no coalesce here, so a
            // null planned factor or a missing room_areas row yields null.
            AddProperty(
                CreateAreaAttributes(
                    ComputedProgrammedGrossAreaPropertyId,
                    "(room_areas.programmed_gross_area * zone.planned_gross_net_factor)",
                    Language.Get( "LANG_PROGRAMMED_GROSS_AREA_FROM_ROOMS" ),
                    AttributeDataType.ExactNumber,
                    Language.Get( "LANG_TOOLTIP_PROGRAMMED_GROSS_AREA_FROM_ROOMS" ),
                    9,
                    2 ),
                Language.Get( "LANG_PROGRAMMED_AREAS" ) );

            // Same room gross area as above but without the zone's planned factor, so it equals
            // the numerator of the average factor.
            AddProperty(
                CreateAreaAttributes(
                    ComputedFunctionalGrossAreaPropertyId,
                    "room_areas.programmed_gross_area",
                    Language.Get( "LANG_FUNCTIONAL_GROSS_AREA_FROM_ROOMS" ),
                    AttributeDataType.ExactNumber,
                    Language.Get( "LANG_TOOLTIP_ROOM_GROUP_FUNCTIONAL_GROSS_AREA_FROM_ROOMS" ),
                    9,
                    2 ),
                Language.Get( "LANG_PROGRAMMED_AREAS" ) );

            AddProperty(
                CreateAreaAttributes(
                    ComputedProgrammedNetAreaPropertyId,
                    "room_areas.programmed_net_area",
                    Language.Get( "LANG_PROGRAMMED_NET_AREA_FROM_ROOMS" ),
                    AttributeDataType.ExactNumber,
                    Language.Get( "LANG_TOOLTIP_ROOM_GROUP_PROGRAMMED_NET_AREA_FROM_ROOMS" ),
                    9,
                    2 ),
                Language.Get( "LANG_PROGRAMMED_AREAS" ) );

            // Designed net area sums the rooms' actual_sqm rather than programmed_sqm.
            AddProperty(
                CreateAreaAttributes(
                    ComputedDesignedNetAreaPropertyId,
                    "room_areas.designed_net_area",
                    Language.Get( "LANG_DESIGNED_NET_AREA_FROM_ROOMS" ),
                    AttributeDataType.ExactNumber,
                    Language.Get( "LANG_TOOLTIP_ROOM_GROUP_DESIGNED_NET_AREA_FROM_ROOMS" ),
                    9,
                    2 ),
                Language.Get( "LANG_DESIGNED_AREAS" ) );

		}

        /// <summary>
        /// Builds one computed attribute; every caller gets the same FromPart and differs only in
        /// id, select expression, label, type and number format. The subquery groups zone_room_map
        /// rows by zone type and zone; LEFT JOINs keep mapping rows whose room or function
        /// structure is missing. count(room.id) skips those unmatched rooms, and a room with no
        /// function structure has a null gross product that sum ignores. With two rooms of 100 and
        /// 20 programmed sqm and gross_net_factor 1.2 and 1.5, programmed_gross_area is 120 + 30 =
        /// 150 and programmed_net_area is 120.
        /// </summary>
        private AttributeDefinition CreateAreaAttributes( string stringId, string selectPart, FormattableString labelFormat, AttributeDataType type, FormattableString toolTip, int numberOfDigits, int precision )
        {
            DbExternalSelectAttributeDefinition attributeDefinition = new DbExternalSelectAttributeDefinition( labelFormat, toolTip, selectPart, stringId, new AttributeType( type ) )
            {
                FromPart = @"(SELECT map.zone_type_id AS map_zone_type_id, map.zone_id, count(room.id) AS room_count, coalesce(sum(rfs.gross_net_factor * room.programmed_sqm), 0) AS programmed_gross_area, coalesce(sum(room.programmed_sqm), 0) AS programmed_net_area, coalesce(sum(room.actual_sqm), 0) AS designed_net_area FROM zone_room_map map LEFT JOIN room room ON (map.room = room.id) LEFT JOIN room_function_structure rfs ON (room.level = rfs.id) GROUP BY 1, 2) room_areas ON (room_areas.map_zone_type_id = zone.zone_type_id AND room_areas.zone_id = zone.id)"
            };

            // Applies the tooltip as help text and the caller's digit count and decimal places
            // after construction.
            attributeDefinition.OverrideHelpText( toolTip );
            attributeDefinition.OverrideNumberOfDigits( numberOfDigits );
            attributeDefinition.OverridePrecision( precision );

            return attributeDefinition;
        }
	}
}
