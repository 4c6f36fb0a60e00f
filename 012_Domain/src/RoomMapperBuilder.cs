/*
 * Builds Room items for one project, keeping rooms whose level is a room_function_structure row of
 * that project. Single quotes in the project id are doubled to stay inside the SQL literal.
 */
using System;
namespace Domain
{

    using Infrastructure.Data;
    using Infrastructure.ORM;

    public class RoomMapperBuilder : DbItemBuilder<Room>
    {
        private readonly IProject project;

        public RoomMapperBuilder(IDbItemMapper<Room> mapper, ISqlExecuter executer, IProject project)
        : base(mapper, executer)
        {
            this.project = project;
        }

        protected override DbFilter GetBuilderFilter()
        {
            return new DbFilter("room.level IN (SELECT id FROM room_function_structure WHERE project_id='" + Convert.ToString(this.project.Id).Replace("'", "''") + "')");
        }
    }
}
