/*
 * Builds Occurrence items through the given mapper and SQL executer, limited to the occurrences of
 * one project.
 */
using Infrastructure;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;

namespace Domain
{
    public class OccurrenceMapperBuilder : DbItemBuilder<Occurrence>
    {
        private readonly IProject project;
        public OccurrenceMapperBuilder(IDbItemMapper<Occurrence> mapper, ISqlExecuter executer, IProject project) : base(mapper, executer)
        {
            this.project = project;
        }

        /// <summary>
        /// Each build keeps only rows whose ProjectId equals the project's Id at the moment the
        /// filter is created.
        /// </summary>
        protected override DbFilter GetBuilderFilter()
        {
            return DbFilter.For<Occurrence>(w => w.Where(o => o.ProjectId).IsEqualTo(project.Id));
        }
    }
}
