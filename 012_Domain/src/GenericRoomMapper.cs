/*
 * Maps rows of the room data to a GenericRoom subtype by registering every column, computed
 * expression and relation in the constructor. Each entry binds to a room property and carries
 * localized label keys, visibility and write flags, or, for a few columns, only labels and a data
 * type. A subclass gets the complete mapping just by calling the protected constructor. A
 * hierarchy attribute over the room's level and its parent levels is built separately, on first
 * request, and cached on the mapper instance.
 */
using System;
using System.Collections.Generic;
using Domain.DynGui;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Languages;

namespace Domain
{
    /// <summary>
    /// This abstract base-class contains a mapping for the room-item, which is common for the "projects" (project-rooms) as well as the
    /// "templates" (room templates). For each type of room a specialized class derrives from this base-class overriding the changes necessary
    /// to adapt to the individual use-cases. The differences are, that the tenant-project-rooms have a foreign key pointing to a room-template.
    /// That link is used to synchronize datapoints (between projects and templates) that are declared as "shared"
    /// </summary>
    public abstract class GenericRoomMapper<TRoom> : DbItemMapper<TRoom>
        where TRoom : GenericRoom, new()
    {
        /// <summary>
        /// Public column-name constants let other code address the same database columns; the C#
        /// names do not always match the column text, e.g. ColCeilingHeight is treatment_height and
        /// ColAdditionalNumber is drawing_no.
        /// </summary>
        public const string ColRoomFuncNo = "room_func_no";                 //ROOM_FUNC_NO
        public const string ColRoomNote = "room_note";                      //ROOM_NOTE
        public const string ColAdditionalNumber = "drawing_no";             //DRAWING_NO
        public const string ColDrawingName = "drawing_name";             //DRAWING_NAME
        public const string ColCeilingHeight = "treatment_height";          //TREATMENT_HEIGHT
        public const string ColPerimeter = "treatment_circumference";
        public const string DesignedAreaId = "actual_sqm";                  //ACTUAL_SQM
        public const string RoomLevelParentIds = "level_or_parents";

        /// <summary>
        /// "room" goes to the DbItemMapper base constructor; every registration below runs once per
        /// mapper instance.
        /// </summary>
        protected GenericRoomMapper() : base("room")
        {
            SerialId("id").BindTo(x => x.Id).WithLabelConstant("LANG_ROOM_ID");
            Value(ColRoomFuncNo)
                .BindTo(x => x.RoomFunctionNumber)
                .WithLabelConstant("LANG_ROOM_FUNC_NO")
                .WithDescriptionConstant("LANG_ROOMFUNCNO_DESC")
                .WithVisibility(AttributeTypeVisibility.Read)
                .AsReadOnly()
                .AsReturning();

            // The database column keeps the spelling arcitect_no, while WithPublicId exposes it
            // under the different identifier architect_no.
            Value("arcitect_no").WithPublicId("architect_no").BindTo(x => x.Number)
                .WithLabelConstant("LANG_ACTUAL_ROOMNUMBER")
                .WithDescriptionConstant("LANG_ACTUALROOMNO_DESC")
                .WithVisibility(AttributeTypeVisibility.Read);

            // Computed in SQL rather than stored: "Office" with description "North wing" gives
            // "Office, North wing"; a NULL description makes ', '||NULL NULL, so COALESCE yields
            // '' and the result is just "Office"; a NULL name gives ", North wing".
            SelectAttribute("full_name", o => $"COALESCE({o}.name,'')||COALESCE(', '||{o}.description,'')")
                .BindTo(r => r.FullName)
                .WithLabelConstant("LANG_ROOM_FULL_NAME")
                .WithDescriptionConstant("LANG_THE_ROOM_NAME_CONCATINATED_WITH_THE_ROOM_NAME_DESCRIPTION")
                .WithVisibility(AttributeTypeVisibility.Read)
                .AsReturning();

            Value("name").BindTo(x => x.Name).WithLabelConstant("LANG_ROOMNAME").WithDescriptionConstant("LANG_ROOMNAME_DESC");

            Value("description")
                .BindTo(x => x.Description)
                .WithLabelConstant("LANG_ROOM_DESCRIPTION")
                .WithDescriptionConstant("LANG_ROOMDESC_DESC");

            Value(ColRoomNote)
                .WithPublicId("note")
                .BindTo(x => x.Note).WithAttributeType(AttributeDataType.LongString)
                .WithLabelConstant("LANG_NOTE");

            // No BindTo here, so drawing_no is described with labels and a type but is not tied to
            // a room property; perimeter and ceiling height follow the same pattern.
            Value(ColAdditionalNumber)
                .WithLabelConstant("LANG_DRAWING_NO")
                .WithDescriptionConstant("LANG_DRAWINGNO_DESC")
                .WithAttributeType(AttributeDataType.LongString);

            Value("user_room_no")
                .BindTo(x => x.UserRoomNumber)
                .WithLabelConstant("LANG_USERROOMNO")
                .WithDescriptionConstant("LANG_USERROOMNO_DESC");

            Value(ColDrawingName)
                .BindTo(x => x.DrawingName)
                .WithLabelConstant("LANG_DRAWING_NAME")
                .WithDescriptionConstant("LANG_DRAWING_NAME_DESC");

            // Deleted is non-nullable and read-only, so it is mapped for reading but flagged
            // against being written through this mapping.
            Value("deleted")
                .BindTo(x => x.Deleted)
                .WithLabelConstant("LANG_MARKED_DELETED")
                .WithAttributeType(AttributeDataType.Bool)
                .NotNullable()
                .AsReadOnly();

            // The rfp_type column is cast to int inside the select expression (the alias is the
            // table alias) before it is bound to RdsType.
            SelectAttribute("rfp_type2", alias => $"{alias}.rfp_type::int").BindTo(r => r.RdsType);
            // rfp_standard_room is mapped twice: here as the raw template id, and below as a
            // BelongsTo relation to RoomTemplate; level is likewise mapped as both RoomLevelId and
            // RoomLevel.
            Value("rfp_standard_room").BindTo(r => r.RdsTemplateId);
            // The area and measure entries share the LANG_SQMS_AND_MEASURES group label, are
            // non-nullable and are marked volatile.
            Value("programmed_sqm").WithPublicId("programmed_area")
                .BindTo(x => x.ProgramArea).NotNullable().WithAttributeType(AttributeDataType.Decimal)
                .SetVolatile()
                .WithLabelConstant("LANG_PROG_SQM_LONG")
                .WithGroupLabelConstant("LANG_SQMS_AND_MEASURES");
            Value(DesignedAreaId).WithPublicId("designed_area")
                .BindTo(x => x.DesignedArea).NotNullable().WithAttributeType(AttributeDataType.Decimal)
                .SetVolatile()
                .WithLabelConstant("LANG_ACTUAL_SQM")
                .WithGroupLabelConstant("LANG_SQMS_AND_MEASURES");
            Value(ColPerimeter).WithPublicId("perimeter")
                .WithLabelConstant("LANG_CIRCUMFERENCE")
                .WithAttributeType(AttributeDataType.Float)
                .SetVolatile()
                .NotNullable()
                .WithGroupLabelConstant("LANG_SQMS_AND_MEASURES");
            Value(ColCeilingHeight).WithPublicId("ceiling_height")
                .WithLabelConstant("LANG_TREATMENT_HEIGHT")
                .WithAttributeType(AttributeDataType.Float)
                .SetVolatile()
                .NotNullable()
                .WithGroupLabelConstant("LANG_SQMS_AND_MEASURES");
            Value("level").BindTo(x => x.RoomLevelId).WithLabelConstant("LANG_ROOM_FUNCTION_ID");
            BelongsTo<RoomLevel>("level").WithPublicId("room_function_id").BindTo(x => x.RoomLevel);

            Value("created")
                .WithAttributeType(AttributeDataType.DateTime)
                .WithLabelConstant("LANG_CREATED")
                .AsReadOnly()
                .AsReturning()
                .BindTo(x => x.Created)
                .WithGroupLabelConstant("LANG_HISTORY");
            // The foreign key type is set to LongString, so the creating user is referenced by a
            // string key.
            BelongsTo<GaltenixUser>("created_by").ForeignKeyType(new AttributeType(AttributeDataType.LongString)).BindTo(x => x.CreatedBy).AsReadOnly();
            BelongsTo<RoomTemplate>("rfp_standard_room").BindTo(x => x.RfpTemplate);
            
            // Equipment types are linked through their room_id column pointing back to this room.
            base.HasMany<RoomEquipmentType>(x => x.RoomEquipmentTypes,"room_id");
            
            // Extra attributes beyond the fixed columns come from
            // RoomDynamicGuiAttributesItemLoader, registered as a custom handler.
            AddCustomAttributeHandler<RoomDynamicGuiAttributesItemLoader>();
        }
        /// <summary>
        /// Cache for the hierarchy attribute; it stays null until the first call below.
        /// </summary>
        private DbAttributeDefinition parentLevelsAttributeDefinition;

        /// <summary>
        /// Built at most once per instance: the first call creates the definition from the room's
        /// RoomLevel, each level's Id and its ParentId, and stores it; later calls return the
        /// stored object, so the label text fetched via Language.Get at that first call is kept.
        /// </summary>
        public DbAttributeDefinition GetRoomLevelParentIdsAttributeDefinition()
        {
            return parentLevelsAttributeDefinition ??
                   (parentLevelsAttributeDefinition =
                       this.GetHierarchyAttributeForParents(
                           Language.Get("LANG_ROOM_FUNCTION"),
                           room => room.RoomLevel,
                           level => level.Id,
                           level => level.ParentId));

        }
    }
}
