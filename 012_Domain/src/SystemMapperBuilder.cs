/*
 * Builds System items from the mapper and SQL executer, narrowed to the injected project.
 */
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;

namespace Domain
{
    public class SystemMapperBuilder : DbItemBuilder<System>
    {
        private readonly IProject project;

        public SystemMapperBuilder(IDbItemMapper<System> mapper, ISqlExecuter executer, IProject project)
            : base(mapper, executer)
        {
            this.project = project;
        }

        /// <summary>
        /// Reads project.Id on each call, so only systems whose project_id equals the id the
        /// project reports at that moment are built.
        /// </summary>
        protected override DbFilter GetBuilderFilter()
        {
            return DbFilter.For<System>(w => w.Where(o => o.ProjectId)
                .IsEqualTo(project.Id));
        }
    }
}
