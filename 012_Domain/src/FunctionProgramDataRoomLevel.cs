/*
 * Links dynamic GUI data rows to a room level: the mapper reads table
 * function_program_data_function_structure and resolves level_id to a RoomLevel bound to Level.
 */
using System;
using Domain.DynGui;
using Infrastructure;
namespace Domain
{
    public class FunctionProgramDataRoomLevel : DynGuiData
    {
        public RoomLevel Level { get; set; }
    }
    public class FunctionProgramDataRoomLevelMapper : DynGuiDataMapper<FunctionProgramDataRoomLevel>
    {
        public FunctionProgramDataRoomLevelMapper()
            : base("function_program_data_function_structure")
        {
            // Only a String data type is given for level_id's key type, with no storage type.
            BelongsTo<RoomLevel>("level_id").BindTo<RoomLevel>(x => x.Level).ForeignKeyType(new AttributeType(AttributeDataType.String));
        }
    }
}
