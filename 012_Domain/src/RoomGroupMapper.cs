/*
 * Maps rows of the zone table to RoomGroup and gives each column a localized label; the area
 * figures also get a tooltip text. The id is a serial key, while the zone type and the creating
 * user are loaded as related objects, and the user link is read-only.
 */
using System;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Domain
{
    public class RoomGroupMapper : DbItemMapper<RoomGroup>
    {
        /// <summary>
        /// These static readonly fields name the id, name and area columns and must match the zone
        /// table's column names.
        /// </summary>
        public static readonly string IdPropertyId = "id";
        public static readonly string NamePropertyId = "name";
        public static readonly string PlannedGrossNetFactorPropertyId = "planned_gross_net_factor";
        public static readonly string PlannedGrossAreaPropertyId = "planned_gross_area";
        public static readonly string DesignedGrossAreaPropertyId = "designed_gross_area";

        public RoomGroupMapper()
            : base("zone")
        {
            // SerialId marks id as the serial key column; RoomGroup.ObjectId returns the Id bound
            // here.
            SerialId(IdPropertyId)
                .BindTo<int>(x => x.Id)
                .WithLabelConstant("LANG_ID");

            Value(NamePropertyId)
                .NotNullable()
                .BindTo<string>(x => x.Name)
                .WithLabelConstant("LANG_NAME");

            Value("description")
                .BindTo<string>(x => x.Description)
                .WithLabelConstant("LANG_DESCRIPTION");

            Value("classification_reference")
                .BindTo<string>(x => x.ClassificationReference)
                .WithLabelConstant("LANG_CLASSIFICATION_REFERENCE");

            // The color column carries the Color data type rather than plain text.
            Value("color")
                .BindTo<string>(x => x.Color)
                .WithAttributeType(AttributeDataType.Color)
                .WithLabelConstant("LANG_COLOR");

            Value("created")
                .BindTo<DateTime>(x => x.Created);

            // The factor and the two area fields are non-null decimals, so every group must hold
            // values for all three, even if they are zero.
            Value(PlannedGrossNetFactorPropertyId)
                .NotNullable()
                .BindTo<decimal>(x => x.PlannedGrossNetFactor)
                .WithLabelConstant("LANG_PLANNED_GROSS_NET_FACTOR")
                .WithDescriptionConstant("LANG_TOOLTIP_ROOM_GROUP_PLANNED_GROSS_NET_FACTOR");

            Value(PlannedGrossAreaPropertyId)
                .NotNullable()
                .BindTo<decimal>(x => x.PlannedGrossArea)
                .WithLabelConstant("LANG_PLANNED_GROSS_AREA")
                .WithDescriptionConstant("LANG_TOOLTIP_ROOM_GROUP_PLANNED_GROSS_AREA");

            Value(DesignedGrossAreaPropertyId)
                .NotNullable()
                .BindTo<decimal>(x => x.DesignedGrossArea)
                .WithLabelConstant("LANG_DESIGNED_GROSS_AREA")
                .WithDescriptionConstant("LANG_TOOLTIP_ROOM_GROUP_DESIGNED_GROSS_AREA");

            // zone_type_id links the group to its RoomGroupType, which RoomGroupFilters matches by
            // Id.
            BelongsTo<RoomGroupType>("zone_type_id")
                .BindTo<RoomGroupType>(x => x.GroupType);

            // created_by is a text foreign key to the creating user and is read-only.
            BelongsTo<GaltenixUser>("created_by")
                .BindTo<GaltenixUser>(x => x.CreatedBy)
                .ForeignKeyType(AttributeStorageType.Text)
                .AsReadOnly();
        }
    }
}
