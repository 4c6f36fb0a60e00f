/*
 * Loads RoomLevel items through the mapper and SQL executer, limited to the project passed to the
 * constructor.
 */
using Infrastructure.Data;
using Infrastructure.ORM;

namespace Domain
{
    public class RoomLevelMapperBuilder : DbItemBuilder<RoomLevel>
    {
        private readonly IProject project;

        public RoomLevelMapperBuilder(IDbItemMapper<RoomLevel> mapper, ISqlExecuter sqlExecuter, IProject project) : base(mapper, sqlExecuter)
        {
            this.project = project;
        }

        /// <summary>
        /// Every query this builder runs matches ProjectId against the current project's Id.
        /// </summary>
        protected override DbFilter GetBuilderFilter()
        {
            return DbFilter.For<RoomLevel>(w => w.Where(o => o.ProjectId).IsEqualTo(project.Id));
        }
    }
}
