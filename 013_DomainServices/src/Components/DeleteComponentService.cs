/*
 * Deletes a batch of occurrences in the database and returns the persister's boolean result. Each
 * call builds a multi-item persister from the shared Occurrence mapper and the injected SQL
 * executer.
 */
namespace Domain.Services.Components
{
    using global::System.Collections.Generic;
    using global::System.Linq;
    using Infrastructure.Data;
    using Infrastructure.ORM.Persistence;

    public class DeleteComponentService : IDeleteComponentService
    {
        private readonly ISqlExecuter sqlExecuter;

        public DeleteComponentService(ISqlExecuter sqlExecuter)
        {
            this.sqlExecuter = sqlExecuter;
        }

        public bool DeleteComponents(IEnumerable<Occurrence> occurrences)
        {
            var mapper = Infrastructure.ORM.DbItemMapperManager.GetInstance<Occurrence>();
            var persister = new MultiDbItemPersister<Occurrence>(mapper, this.sqlExecuter);
            return persister.Delete(occurrences);
        }
    }
}
