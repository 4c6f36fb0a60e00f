/*
 * Builds RoomOrDeletedRoom items for one project. Its builder filter keeps rows whose room.level
 * is a room_function_structure id of the injected project. The project id is converted to text,
 * and single quotes are doubled so it stays inside the quoted SQL literal.
 */
using System;
namespace Domain
{

    using Infrastructure.Data;
    using Infrastructure.ORM;

    public class RoomOrDeletedRoomMapperBuilder : DbItemBuilder<RoomOrDeletedRoom>
    {
        private readonly IProject project;

        public RoomOrDeletedRoomMapperBuilder(
                    IDbItemMapper<RoomOrDeletedRoom> mapper,
                    ISqlExecuter sqlExecuter,
                    IProject project)
                    : base(mapper, sqlExecuter)
        {
            this.project = project;
        }

        protected override DbFilter GetBuilderFilter()
        {
            return new DbFilter(
                "room.level IN (SELECT id FROM room_function_structure WHERE project_id='" +
                Convert.ToString(this.project.Id).Replace("'", "''") + "')");
        }
    }
}
